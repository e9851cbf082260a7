namespace MotoEngine.ScreenManagement
{
    /// <summary>
    /// A gamepad thumbstick.
    /// </summary>
    public enum Thumbstick
    {
        LeftThumbstick,
        RightThumbstick,
    }
}
