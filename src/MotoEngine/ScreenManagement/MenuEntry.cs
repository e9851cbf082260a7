using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MotoEngine.ScreenManagement
{
    /// <summary>
    /// An entry of a MenuScreen: a line of text that raises Selected when chosen. The selected entry is
    /// drawn yellow and pulsing.
    /// </summary>
    public class MenuEntry
    {
        #region Fields

        private readonly ScreenManager engine;

        /// <summary>
        /// Fades the selection effect in and out (0 unselected, 1 selected).
        /// </summary>
        private float selectionFade;

        #endregion

        #region Properties

        /// <summary>
        /// The text of the entry.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Where the entry is drawn (left end, vertical middle); set by the menu each frame.
        /// </summary>
        public Vector2 Position { get; set; }

        #endregion

        #region Events

        /// <summary>
        /// Raised when the entry is selected.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Selected;

        /// <summary>
        /// Raises the Selected event.
        /// </summary>
        protected internal virtual void OnSelectEntry(PlayerIndex playerIndex)
        {
            if (Selected != null)
                Selected(this, new PlayerIndexEventArgs(playerIndex));
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Creates an entry with the given text, drawn with the engine's menu font.
        /// </summary>
        public MenuEntry(ScreenManager engine, string text)
        {
            this.engine = engine;
            Text = text;
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Fades the selection effect in or out.
        /// </summary>
        public virtual void Update(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
            float fadeSpeed = (float)gameTime.ElapsedGameTime.TotalSeconds * 4;

            if (isSelected)
                selectionFade = Math.Min(selectionFade + fadeSpeed, 1);
            else
                selectionFade = Math.Max(selectionFade - fadeSpeed, 0);
        }

        /// <summary>
        /// Draws the entry (inside the menu's SpriteBatch.Begin/End).
        /// </summary>
        public virtual void Draw(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
            Color color = isSelected ? Color.Yellow : Color.White;

            // Pulsate the size of the selected entry.
            double time = gameTime.TotalGameTime.TotalSeconds;
            float pulsate = (float)Math.Sin(time * 6) + 1;
            float scale = 1 + pulsate * 0.05f * selectionFade;

            SpriteFont font = engine.MenuFont;
            Vector2 origin = new Vector2(0, font.LineSpacing / 2);

            // A dark shadow keeps the text readable on light backgrounds.
            engine.SpriteBatch.DrawString(font, Text, Position + new Vector2(2, 2), Color.Black * screen.TransitionAlpha,
                                          0, origin, scale, SpriteEffects.None, 0);
            engine.SpriteBatch.DrawString(font, Text, Position, color * screen.TransitionAlpha,
                                          0, origin, scale, SpriteEffects.None, 0);
        }

        /// <summary>
        /// The height the entry takes in the menu.
        /// </summary>
        public virtual int GetHeight(MenuScreen screen)
        {
            return engine.MenuFont.LineSpacing;
        }

        /// <summary>
        /// The width of the entry's text.
        /// </summary>
        public virtual int GetWidth(MenuScreen screen)
        {
            return (int)engine.MenuFont.MeasureString(Text).X;
        }

        #endregion
    }
}
