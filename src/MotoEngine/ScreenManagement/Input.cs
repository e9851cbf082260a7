using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace MotoEngine.ScreenManagement
{
    /// <summary>
    /// Reads the keyboard and the four gamepads once a frame and keeps the current and the last states,
    /// so that new presses can be told from held keys and buttons. The keyboard is shared: every player
    /// sees it.
    /// </summary>
    public class Input
    {
        #region Fields

        /// <summary>
        /// The number of players.
        /// </summary>
        public const int MaxInputs = 4;

        /// <summary>
        /// This frame's keyboard state, by player.
        /// </summary>
        public readonly KeyboardState[] CurrentKeyboardStates;

        /// <summary>
        /// This frame's gamepad states, by player.
        /// </summary>
        public readonly GamePadState[] CurrentGamePadStates;

        /// <summary>
        /// Last frame's keyboard state, by player.
        /// </summary>
        public readonly KeyboardState[] LastKeyboardStates;

        /// <summary>
        /// Last frame's gamepad states, by player.
        /// </summary>
        public readonly GamePadState[] LastGamePadStates;

        #endregion

        #region Initialization

        /// <summary>
        /// Creates the input state.
        /// </summary>
        public Input()
        {
            CurrentKeyboardStates = new KeyboardState[MaxInputs];
            CurrentGamePadStates = new GamePadState[MaxInputs];
            LastKeyboardStates = new KeyboardState[MaxInputs];
            LastGamePadStates = new GamePadState[MaxInputs];
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Reads the latest state of the keyboard and the gamepads.
        /// </summary>
        public void Update()
        {
            KeyboardState keyboardState = Keyboard.GetState();

            for (int i = 0; i < MaxInputs; i++)
            {
                LastKeyboardStates[i] = CurrentKeyboardStates[i];
                LastGamePadStates[i] = CurrentGamePadStates[i];

                CurrentKeyboardStates[i] = keyboardState;
                CurrentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);
            }
        }

        /// <summary>
        /// Whether a key was newly pressed this frame. The controlling player says whose input to read;
        /// null accepts any player, and playerIndex reports which one pressed it.
        /// </summary>
        public bool IsNewKeyPress(Keys key, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            if (controllingPlayer.HasValue)
            {
                playerIndex = controllingPlayer.Value;
                int i = (int)playerIndex;
                return CurrentKeyboardStates[i].IsKeyDown(key) && LastKeyboardStates[i].IsKeyUp(key);
            }

            return IsNewKeyPress(key, PlayerIndex.One, out playerIndex) ||
                   IsNewKeyPress(key, PlayerIndex.Two, out playerIndex) ||
                   IsNewKeyPress(key, PlayerIndex.Three, out playerIndex) ||
                   IsNewKeyPress(key, PlayerIndex.Four, out playerIndex);
        }

        /// <summary>
        /// Whether a gamepad button was newly pressed this frame. The controlling player says whose input
        /// to read; null accepts any player, and playerIndex reports which one pressed it.
        /// </summary>
        public bool IsNewButtonPress(Buttons button, PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            if (controllingPlayer.HasValue)
            {
                playerIndex = controllingPlayer.Value;
                int i = (int)playerIndex;
                return CurrentGamePadStates[i].IsButtonDown(button) && LastGamePadStates[i].IsButtonUp(button);
            }

            return IsNewButtonPress(button, PlayerIndex.One, out playerIndex) ||
                   IsNewButtonPress(button, PlayerIndex.Two, out playerIndex) ||
                   IsNewButtonPress(button, PlayerIndex.Three, out playerIndex) ||
                   IsNewButtonPress(button, PlayerIndex.Four, out playerIndex);
        }

        /// <summary>
        /// A "menu select": Space, Enter, A or Start.
        /// </summary>
        public bool IsMenuSelect(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewKeyPress(Keys.Space, controllingPlayer, out playerIndex) ||
                   IsNewKeyPress(Keys.Enter, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.A, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Start, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// A "menu cancel": Escape, B or Back.
        /// </summary>
        public bool IsMenuCancel(PlayerIndex? controllingPlayer, out PlayerIndex playerIndex)
        {
            return IsNewKeyPress(Keys.Escape, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.B, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Back, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// A "menu up": Up, DPad up or left stick up.
        /// </summary>
        public bool IsMenuUp(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsNewKeyPress(Keys.Up, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.DPadUp, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.LeftThumbstickUp, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// A "menu down": Down, DPad down or left stick down.
        /// </summary>
        public bool IsMenuDown(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsNewKeyPress(Keys.Down, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.DPadDown, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.LeftThumbstickDown, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// A "pause the game": Escape, Back or Start.
        /// </summary>
        public bool IsPauseGame(PlayerIndex? controllingPlayer)
        {
            PlayerIndex playerIndex;
            return IsNewKeyPress(Keys.Escape, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Back, controllingPlayer, out playerIndex) ||
                   IsNewButtonPress(Buttons.Start, controllingPlayer, out playerIndex);
        }

        /// <summary>
        /// Whether a thumbstick axis crossed the threshold this frame: below it for a negative threshold,
        /// above it for a positive one. Null accepts any player.
        /// </summary>
        public bool DidThumbstickPassThreshold(PlayerIndex? controllingPlayer, Thumbstick thumbstick, ThumbstickAxis axis, float threshold)
        {
            if (!controllingPlayer.HasValue)
            {
                for (int i = 0; i < MaxInputs; i++)
                {
                    if (DidThumbstickPassThreshold((PlayerIndex)i, thumbstick, axis, threshold))
                        return true;
                }
                return false;
            }

            int index = (int)controllingPlayer.Value;
            float current = GetAxis(CurrentGamePadStates[index], thumbstick, axis);
            float last = GetAxis(LastGamePadStates[index], thumbstick, axis);

            if (threshold < 0)
                return current < threshold && last >= threshold;
            return current > threshold && last <= threshold;
        }

        #endregion

        #region Private Methods

        private static float GetAxis(GamePadState state, Thumbstick thumbstick, ThumbstickAxis axis)
        {
            Vector2 stick = thumbstick == Thumbstick.LeftThumbstick ? state.ThumbSticks.Left : state.ThumbSticks.Right;
            return axis == ThumbstickAxis.XAxis ? stick.X : stick.Y;
        }

        #endregion
    }
}
