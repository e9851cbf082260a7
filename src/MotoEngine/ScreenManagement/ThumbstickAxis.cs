namespace MotoEngine.ScreenManagement
{
    /// <summary>
    /// An axis of a thumbstick.
    /// </summary>
    public enum ThumbstickAxis
    {
        XAxis,
        YAxis,
    }
}
