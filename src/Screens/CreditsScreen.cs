/*
 * Shows a popup credits page on a white background: a title, two text columns, an attribution line
 * and two logos. It closes when a menu-select input comes in. LoadContent measures each string and
 * texture once and stores half its size as the drawing origin, so every item is centred on its
 * stored position. It anchors those positions to the viewport and the title-safe area. Draw reuses
 * the cached values every frame. The sprite batch, fonts and textures are only fetched in
 * LoadContent, so it must run before Draw.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using MotoEngine;
using MotoEngine.ScreenManagement;

namespace MotoJump.Screens
{
    class CreditsScreen : GameScreen
    {
        #region Texture and Text Declarations

        private Texture2D farseerLogo;
        private Texture2D mercuryLogo;
        private String title;
        private String disciplines;
        private String names;
        private String branevia;
        /// <summary>
        /// Each origin is half the measured size of its item, so the matching position marks the
        /// item's centre.
        /// </summary>
        private Vector2 titlePosition;
        private Vector2 titleOrigin;
        private Vector2 disciplinesPosition;
        private Vector2 disciplinesOrigin;
        private Vector2 namesPosition;
        private Vector2 namesOrigin;
        private Vector2 braneviaPosition;
        private Vector2 braneviaOrigin;
        private Vector2 farseerPosition;
        private Vector2 farseerOrigin;
        private Vector2 mercuryPosition;
        private Vector2 mercuryOrigin;
        private Rectangle safeArea;
        private SpriteBatch spriteBatch;
        private SpriteFont font;

        #endregion

        /// <summary>
        /// Constructs the Menu Screen
        /// </summary>
        public CreditsScreen()
        {
            title = "MotoJump Development Team";
            disciplines = "Design:\nArt:\nProgramming:";
            // Each name is right-aligned in a 13-character field, one per line, so the column
            // lines up along its right edge.
            names = String.Format("{0, 13}\n{1, 13}\n{2, 13}", "Alex Rowan", "Sam Porter", "Lee Harlow");
            branevia = "Uses source code by Sample Games - http://www.sample-games.example";

            IsPopup = true;
            // The screen takes 0.2 s to fade in and 0.2 s to fade out.
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }

        public override void LoadContent()
        {
            // TitleSafeArea is the part of the viewport that is sure to be visible on a TV.
            safeArea = Engine.GraphicsDevice.Viewport.TitleSafeArea;
            spriteBatch = Engine.SpriteBatch;
            font = Engine.MenuFont;

            farseerLogo = Engine.Content.Load<Texture2D>("ScreenManagement//FarseerPhysicsTop");
            mercuryLogo = Engine.Content.Load<Texture2D>("ScreenManagement//MercuryLogoWhiteBG");
            Vector2 tmp = font.MeasureString(title);
            titleOrigin = tmp / 2;
            // The title is centred horizontally, and since its centre sits half a height below the
            // safe top, its top edge rests on that line.
            titlePosition = new Vector2((Engine.GraphicsDevice.Viewport.Width / 2), safeArea.Top + tmp.Y / 2);

            tmp = font.MeasureString(disciplines);
            disciplinesOrigin = tmp / 2;
            // The left edge sits on safeArea.Left, and the centre is 100 px above the middle of
            // the viewport. With a 720 px tall viewport, y = 260.
            disciplinesPosition = new Vector2(safeArea.Left + tmp.X / 2, (Engine.GraphicsDevice.Viewport.Height / 2) - 100);

            tmp = font.MeasureString(names);
            namesOrigin = tmp / 2;
            // The right edge sits on safeArea.Right at the same height as the disciplines, so the
            // two columns face each other across the screen.
            namesPosition = new Vector2(safeArea.Right - tmp.X / 2, (Engine.GraphicsDevice.Viewport.Height / 2) - 100);

            // This uses Engine.gameFont, not the menu font, and must match the font passed in
            // Draw.
            tmp = Engine.gameFont.MeasureString(branevia);
            braneviaOrigin = tmp / 2;
            braneviaPosition = new Vector2((Engine.GraphicsDevice.Viewport.Width / 2), safeArea.Bottom - tmp.Y/2 - 100);

            tmp = new Vector2(farseerLogo.Width, farseerLogo.Height);
            farseerOrigin = new Vector2(tmp.X / 2, tmp.Y / 2);
            // The logos' bottom edges sit 200 px above the safe bottom. With a 100 px logo and a
            // safe bottom of 684, y = 684 - 50 - 200 = 434.
            farseerPosition = new Vector2(safeArea.Left + tmp.X / 2, safeArea.Bottom - tmp.Y/2 - 200);

            tmp = new Vector2(mercuryLogo.Width, mercuryLogo.Height);
            mercuryOrigin = new Vector2(tmp.X / 2, tmp.Y / 2);
            mercuryPosition = new Vector2(safeArea.Right - tmp.X / 2, safeArea.Bottom - tmp.Y / 2 - 200);

            base.LoadContent();
        }

        public override void HandleInput(Input input, GameTime gameTime)
        {
            PlayerIndex playerIndex;
            // Only the controlling player's select closes the screen. The returned playerIndex is
            // not used.
            if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
            {
                ExitScreen();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // Clearing to white covers whatever was drawn before this screen.
            Engine.GraphicsDevice.Clear(Color.White);

            spriteBatch.Begin();

            spriteBatch.DrawString(font, title, titlePosition, Color.Black, 0, titleOrigin, 1.0f, SpriteEffects.None, 0);
            spriteBatch.DrawString(font, disciplines, disciplinesPosition, Color.Black, 0, disciplinesOrigin, 1.0f, SpriteEffects.None, 0);
            spriteBatch.DrawString(font, names, namesPosition, Color.Black, 0, namesOrigin, 1.0f, SpriteEffects.None, 0);
            spriteBatch.DrawString(Engine.gameFont, branevia, braneviaPosition, Color.Black, 0, braneviaOrigin, 1.0f, SpriteEffects.None, 0);
            spriteBatch.Draw(farseerLogo, farseerPosition, null, Color.White, 0, farseerOrigin, 1.0f, SpriteEffects.None, 0);
            spriteBatch.Draw(mercuryLogo, mercuryPosition, null, Color.White, 0, mercuryOrigin, 1.0f, SpriteEffects.None, 0);

            spriteBatch.End();
        }
    }
}
