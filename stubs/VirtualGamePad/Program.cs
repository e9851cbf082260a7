// Stand-in for the Xbox 360 controller (a device these machines lack): starts the real game with the virtual
// controller plugged in as player one, driven from the keyboard.

namespace MotoJump.VirtualController
{
    /// <summary>
    /// Runs MotoJump with the virtual controller.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The entry point: the game, as Program.Main starts it, with the virtual controller added.
        /// </summary>
        static void Main()
        {
            using (var game = new Game1())
            {
                game.Components.Add(new VirtualGamePad(game));
                game.Run();
            }
        }
    }
}
