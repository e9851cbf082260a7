// Stand-in for the Xbox 360 controller (a device these machines lack): a virtual game controller made through SDL2,
// the library MonoGame's DesktopGL build reads game pads from. It is attached as player one, and its buttons and
// left stick follow the keyboard (Enter: Start, Escape: Back, A/B/X/Y: the buttons A/B/X/Y, arrow keys: DPad and
// left stick) or what a test presses through Press, Release and SetLeftStick. Detach unplugs it.
using System;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace MotoJump.VirtualController
{
    /// <summary>
    /// An Xbox 360 controller for player one, made from an SDL virtual game controller and driven by the keyboard
    /// or by a test.
    /// </summary>
    public class VirtualGamePad : GameComponent
    {
        #region SDL

        private const string sdlLibrary = "libSDL2-2.0.so.0";
        private const int sdlJoystickTypeGameController = 1;
        private const int axisCount = 6;
        private const int buttonCount = 15;
        private const int axisLeftX = 0;
        private const int axisLeftY = 1;

        [DllImport(sdlLibrary)]
        private static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);

        [DllImport(sdlLibrary)]
        private static extern int SDL_JoystickDetachVirtual(int deviceIndex);

        [DllImport(sdlLibrary)]
        private static extern IntPtr SDL_JoystickOpen(int deviceIndex);

        [DllImport(sdlLibrary)]
        private static extern void SDL_JoystickClose(IntPtr joystick);

        [DllImport(sdlLibrary)]
        private static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);

        [DllImport(sdlLibrary)]
        private static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);

        [DllImport(sdlLibrary)]
        private static extern void SDL_JoystickUpdate();

        /// <summary>
        /// The XNA buttons in the order of SDL's game controller button indices.
        /// </summary>
        private static readonly Buttons[] sdlButtons =
        {
            Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.Back, Buttons.BigButton, Buttons.Start,
            Buttons.LeftStick, Buttons.RightStick, Buttons.LeftShoulder, Buttons.RightShoulder,
            Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight
        };

        #endregion

        #region Fields

        private readonly object testInputLock = new object();
        private IntPtr joystick = IntPtr.Zero;
        private int deviceIndex = -1;
        private Buttons testButtons;
        private Vector2 testLeftStick;

        #endregion

        #region Properties

        /// <summary>
        /// Whether the controller is plugged in.
        /// </summary>
        public bool IsAttached
        {
            get { return joystick != IntPtr.Zero; }
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Creates the controller for the game; it is plugged in when the game initializes its components.
        /// </summary>
        public VirtualGamePad(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// Plugs the controller in and makes it follow the window's key presses.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            Attach();
            Game.Window.KeyDown += onKey;
            Game.Window.KeyUp += onKey;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Plugs the controller in; the game sees it as player one's game pad from its next frame.
        /// </summary>
        public void Attach()
        {
            if (IsAttached)
                return;

            deviceIndex = SDL_JoystickAttachVirtual(sdlJoystickTypeGameController, axisCount, buttonCount, 0);
            if (deviceIndex < 0)
                throw new InvalidOperationException("SDL could not attach a virtual game controller.");

            joystick = SDL_JoystickOpen(deviceIndex);
            apply();
        }

        /// <summary>
        /// Unplugs the controller, as pulling an Xbox 360 controller's cable.
        /// </summary>
        public void Detach()
        {
            if (!IsAttached)
                return;

            SDL_JoystickClose(joystick);
            SDL_JoystickDetachVirtual(deviceIndex);
            joystick = IntPtr.Zero;
            deviceIndex = -1;
        }

        /// <summary>
        /// Holds the buttons down (with those held by the keyboard) until released; applied at the next Update.
        /// </summary>
        public void Press(Buttons buttons)
        {
            lock (testInputLock)
                testButtons |= buttons;
        }

        /// <summary>
        /// Lets go of buttons held by Press; applied at the next Update.
        /// </summary>
        public void Release(Buttons buttons)
        {
            lock (testInputLock)
                testButtons &= ~buttons;
        }

        /// <summary>
        /// Holds the left stick at the position (each axis -1..1, Y up), added to the arrow keys; applied at the
        /// next Update. Vector2.Zero lets go.
        /// </summary>
        public void SetLeftStick(Vector2 position)
        {
            lock (testInputLock)
                testLeftStick = position;
        }

        #endregion

        #region Update

        /// <summary>
        /// Sets the controller's buttons and left stick from the keyboard and what a test holds.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            apply();
            base.Update(gameTime);
        }

        /// <summary>
        /// A key went down or up: the controller follows at once, so the game sees the key and the button in the
        /// same frame.
        /// </summary>
        private void onKey(object sender, InputKeyEventArgs e)
        {
            apply();
        }

        private void apply()
        {
            if (!IsAttached)
                return;

            KeyboardState keys = Keyboard.GetState();
            Buttons buttons;
            Vector2 stick;
            lock (testInputLock)
            {
                buttons = testButtons;
                stick = testLeftStick;
            }

            if (keys.IsKeyDown(Keys.Enter)) buttons |= Buttons.Start;
            if (keys.IsKeyDown(Keys.Escape)) buttons |= Buttons.Back;
            if (keys.IsKeyDown(Keys.A)) buttons |= Buttons.A;
            if (keys.IsKeyDown(Keys.B)) buttons |= Buttons.B;
            if (keys.IsKeyDown(Keys.X)) buttons |= Buttons.X;
            if (keys.IsKeyDown(Keys.Y)) buttons |= Buttons.Y;
            if (keys.IsKeyDown(Keys.Up)) { buttons |= Buttons.DPadUp; stick.Y += 1; }
            if (keys.IsKeyDown(Keys.Down)) { buttons |= Buttons.DPadDown; stick.Y -= 1; }
            if (keys.IsKeyDown(Keys.Left)) { buttons |= Buttons.DPadLeft; stick.X -= 1; }
            if (keys.IsKeyDown(Keys.Right)) { buttons |= Buttons.DPadRight; stick.X += 1; }

            for (int i = 0; i < sdlButtons.Length; i++)
                SDL_JoystickSetVirtualButton(joystick, i, (byte)((buttons & sdlButtons[i]) != 0 ? 1 : 0));

            // SDL's Y axis points down, XNA's up.
            SDL_JoystickSetVirtualAxis(joystick, axisLeftX, toAxis(stick.X));
            SDL_JoystickSetVirtualAxis(joystick, axisLeftY, toAxis(-stick.Y));
            SDL_JoystickUpdate();
        }

        private static short toAxis(float value)
        {
            return (short)(MathHelper.Clamp(value, -1f, 1f) * short.MaxValue);
        }

        #endregion
    }
}
