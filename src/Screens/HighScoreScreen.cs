/*
 * Shows local and global high-score tables, ten entries a page, read from the engine's highscore
 * manager. LoadContent loads the button and background textures and then calls Initialize, which
 * fetches the first page of both lists, the entry counts and the number of global pages.
 * HandleInput switches tables with A and leaves with B. In the global view it also pages with the
 * D-pad or left stick and jumps to the signed-in gamer's page with Y, and in trial mode X opens
 * the marketplace or sign-in. Draw slides headers and rows in with the screen transition and adds
 * button hints; in trial mode a purchase prompt replaces the global rows.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using MotoEngine;
using MotoEngine.ScreenManagement;
using MotoEngine.HighScores;
#endregion

namespace MotoJump.Screens
{
    public class HighScoreScreen : GameScreen
    {

        /// <summary>
        /// Each array holds one page of entries. Null slots are skipped in Draw but still take up a
        /// row.
        /// </summary>
        TopScoreEntry[] highscoresLocal;
        TopScoreEntry[] highscoresGlobal;
        const int pageSize = 10;
        Texture2D buttonsA;
        Texture2D buttonsB;
        Texture2D buttonsX;
        Texture2D buttonsY;
        Texture2D background;

        /// <summary>
        /// Zero-based page number, used both to fetch global pages and to number the rows.
        /// </summary>
        int pageIndex;
        int sizeLocal;
        int sizeGlobal;
        int numberPages;
        int remainder;

        bool showLocal;


        public HighScoreScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }

        public void Initialize()
        {
            pageIndex = 0;
            highscoresLocal = Engine.HighscoreManager.GetLocalHighscores(pageSize, pageIndex);
            highscoresGlobal = Engine.HighscoreManager.GetGlobalHighscores(pageSize, pageIndex);
            sizeLocal = Engine.HighscoreManager.GetCount(0);
            sizeGlobal = Engine.HighscoreManager.GetCount(1);
            // Rounds the page count up: 23 global entries leave remainder 3 and give 3 pages, 20
            // give 2 pages, and 0 give 0.
            remainder = sizeGlobal % pageSize;
            if (remainder > 0)
                numberPages = sizeGlobal / pageSize + 1;
            else
                numberPages = sizeGlobal / pageSize;

            showLocal = true;
           
        }

        public override void LoadContent()
        {
            buttonsA = Engine.Content.Load<Texture2D>("ScreenManagement//Buttons//A");
            buttonsB = Engine.Content.Load<Texture2D>("ScreenManagement//Buttons//B");
            buttonsX = Engine.Content.Load<Texture2D>("ScreenManagement//Buttons//X");
            buttonsY = Engine.Content.Load<Texture2D>("ScreenManagement//Buttons//Y");

            background = Engine.Content.Load<Texture2D>("ScreenManagement//Highscores");

            base.LoadContent();
            // Runs on each LoadContent, so both lists and the page count are fetched again
            // whenever the screen loads.
            Initialize();
        }

        public override void HandleInput(Input input, GameTime gameTime)
        {
            PlayerIndex playerIndex;
            if (input.IsNewButtonPress(Buttons.A, ControllingPlayer, out playerIndex))
            {
                // Switching tables goes back to page 0. Only the global page is fetched again, and
                // the local page stays as Initialize loaded it.
                showLocal = !showLocal;
                pageIndex = 0;
                if (!showLocal)
                    highscoresGlobal = Engine.HighscoreManager.GetGlobalHighscores(pageSize, pageIndex);
            }

            if (input.IsNewButtonPress(Buttons.B, ControllingPlayer, out playerIndex))
                ExitScreen();

            // The purchase prompt applies only to the global view in trial mode.
            if (!showLocal && Guide.IsTrialMode)
            {
                if (input.IsNewButtonPress(Buttons.X, ControllingPlayer, out playerIndex))
                {
                    try
                    {
                        // Any exception in this block, for example with no controlling player or
                        // from a Guide call, is caught and the press is ignored. Each Guide call
                        // is checked against IsVisible first, because the Guide cannot be opened
                        // while it is already showing.
                        SignedInGamer signedInGamer = Gamer.SignedInGamers[ControllingPlayer.Value];
                        if (signedInGamer != null)
                        {
                            if (signedInGamer.Privileges.AllowPurchaseContent)
                            {
                                // User can purchase paid content
                                if (!Guide.IsVisible)
                                    Guide.ShowMarketplace(ControllingPlayer.Value);
                            }
                            else
                            {
                                // User cannot purchase paid content because of parental controls and they should be 
                                // presented with the sign-in interface.
                                if (!Guide.IsVisible)
                                    Guide.ShowSignIn(1, false);
                            }
                        }
                        else
                        {
                            // No signed in gamers so it doesn't matter if they are allowed to purchase 
                            // paid content because they can't.
                            if (!Guide.IsVisible)
                                Guide.ShowSignIn(1, false);
                        }
                    }
                    catch
                    { }
                }
            }
            if (!showLocal)
                if (input.IsNewButtonPress(Buttons.Y, ControllingPlayer, out playerIndex))
                {
                    // Fetches the page that holds the gamer's entry. The page number is the
                    // zero-based rank divided by 10: rank index 23 gives page 2. Both branches
                    // give the same result.
                    highscoresGlobal = Engine.HighscoreManager.GetGlobalHighscoresPageWithGamertag(pageSize); 
                    remainder = (TopScoreList.indexOfGamerTagGlobal + 1) % pageSize;
                    if (remainder > 0)
                        pageIndex = (TopScoreList.indexOfGamerTagGlobal) / pageSize;
                    else
                        pageIndex = (TopScoreList.indexOfGamerTagGlobal) / pageSize;
                    
                    
                }
            if (!showLocal)
                if (input.IsNewButtonPress(Buttons.DPadDown, ControllingPlayer, out playerIndex) || input.DidThumbstickPassThreshold(ControllingPlayer, Thumbstick.LeftThumbstick, ThumbstickAxis.YAxis, -.3f))
                {
                    // Moving down advances only while another page exists, but the current page is
                    // fetched again either way. The left stick counts when its Y axis passes -0.3.
                    if (numberPages > pageIndex + 1)
                        pageIndex++;
                    highscoresGlobal = Engine.HighscoreManager.GetGlobalHighscores(pageSize, pageIndex);
                }
            if (!showLocal && (input.IsNewButtonPress(Buttons.DPadUp, ControllingPlayer, out playerIndex) || input.DidThumbstickPassThreshold(ControllingPlayer, Thumbstick.LeftThumbstick, ThumbstickAxis.YAxis, .3f)))
            {
                // Moving up stops at page 0, and the page is fetched again.
                if (pageIndex > 0)
                    pageIndex--;
                highscoresGlobal = Engine.HighscoreManager.GetGlobalHighscores(pageSize, pageIndex);
            }


            base.HandleInput(input, gameTime);

        }

        public override void Draw(GameTime gameTime)
        {
            var batch = Engine.SpriteBatch;
            var font = Engine.MenuFont;

            var viewport = Engine.GraphicsDevice.Viewport;

            // Squaring TransitionPosition makes the offset change slowly at the start of the range
            // and faster near its end.
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            batch.Begin();
           
            batch.Draw(background, Vector2.Zero, Color.White);

            if (showLocal)
            {
                string titleStr = "Local Scores";
                string feetStr = "Feet:";
                string scoreStr = "Score:";

                Vector2 titleSize = font.MeasureString(titleStr);

                Vector2 titlePosition = new Vector2(((335) + titleSize.X) / 2, 90f);
                Vector2 feetPosition = new Vector2((viewport.Width - titleSize.X) / 2 + 270f, 90f);
                Vector2 scorePosition = new Vector2((viewport.Width - titleSize.X) / 2 + 440f, 90f);

                // Headers move up by as much as 256 pixels while the screen transitions on, and by
                // as much as 512 otherwise.
                if (ScreenState == MotoEngine.ScreenState.TransitionOn)
                {
                    titlePosition.Y -= transitionOffset * 256; //make effect height/2 then 0
                    feetPosition.Y -= transitionOffset * 256;
                    scorePosition.Y -= transitionOffset * 256;
                }
                else
                {
                    titlePosition.Y -= transitionOffset * 512; //make effect height/2 then 0
                    feetPosition.Y -= transitionOffset * 512;
                    scorePosition.Y -= transitionOffset * 512;
                }

                batch.DrawString(font, titleStr, titlePosition, Color.DarkGray);
                batch.DrawString(font, feetStr, feetPosition, Color.DarkGray);
                batch.DrawString(font, scoreStr, scorePosition, Color.DarkGray);

                Vector2 firstPosition = new Vector2(250, 135);
                // Rows slide in from the left while the screen transitions on, and move off to the
                // right otherwise.
                if (ScreenState == MotoEngine.ScreenState.TransitionOn)
                    firstPosition.X -= transitionOffset * 256; //make effect height/2 then 0
                else
                    firstPosition.X += transitionOffset * 512; //make effect height/2 then 0

                for (int i = 0; i < highscoresLocal.Length; i++)
                {
                    if (highscoresLocal[i] != null)
                    {
                        // The rank shown is the slot plus one plus the page times 10: slot 3 on
                        // page 2 shows "24.".
                        String index = (i + 1 + (pageIndex * pageSize)) + ".";
                        Vector2 measureIndex = font.MeasureString(index);

                        Vector2 measureScore = font.MeasureString(Convert.ToString(highscoresLocal[i].Score));

                        Vector2 measureFeet = font.MeasureString(Convert.ToString(highscoresLocal[i].Feet));

                        // Using the text width as the origin right-aligns the rank at
                        // firstPosition.X. The feet and score columns are right-aligned the same
                        // way at +620 and +820.
                        batch.DrawString(font, index, firstPosition, Color.Black, 0f,
                        new Vector2(measureIndex.X, 0), 1.0f, SpriteEffects.None, 0f);

                        batch.DrawString(font, highscoresLocal[i].Gamertag, new Vector2(firstPosition.X + 50, firstPosition.Y), Color.Black);

                        batch.DrawString(font, Convert.ToString(highscoresLocal[i].Feet), new Vector2(firstPosition.X + 620f, firstPosition.Y), Color.Black, 0f,
                        new Vector2(measureFeet.X, 0), 1.0f, SpriteEffects.None, 0f);

                        batch.DrawString(font, Convert.ToString(highscoresLocal[i].Score), new Vector2(firstPosition.X + 820f, firstPosition.Y), Color.Black, 0f,
                        new Vector2(measureScore.X, 0), 1.0f, SpriteEffects.None, 0f);
                            
                    }
                    // The step is taken for null slots too, so each row keeps its fixed place.
                    firstPosition.Y += (font.LineSpacing - 2);
                }
            }
            else
            {
                string titleStr = "Global Scores";
                string feetStr = "Feet:";
                string scoreStr = "Score:";

                Vector2 titleSize = font.MeasureString(titleStr);

                Vector2 titlePosition = new Vector2(((310) + titleSize.X) / 2, 90f); //position of title name
                Vector2 feetPosition = new Vector2((viewport.Width - titleSize.X) / 2 + 281f, 90f);
                Vector2 scorePosition = new Vector2((viewport.Width - titleSize.X) / 2 + 451f, 90f);

                if (ScreenState == MotoEngine.ScreenState.TransitionOn)
                {
                    titlePosition.Y -= transitionOffset * 256; //make effect height/2 then 0
                    feetPosition.Y -= transitionOffset * 256;
                    scorePosition.Y -= transitionOffset * 256;
                }
                else
                {
                    titlePosition.Y -= transitionOffset * 512; //make effect height/2 then 0
                    feetPosition.Y -= transitionOffset * 512;
                    scorePosition.Y -= transitionOffset * 512;
                }

                batch.DrawString(font, titleStr, titlePosition, Color.DarkGray);
                batch.DrawString(font, feetStr, feetPosition, Color.DarkGray);
                batch.DrawString(font, scoreStr, scorePosition, Color.DarkGray);

                Vector2 firstPosition = new Vector2(250, 135);
                if (ScreenState == MotoEngine.ScreenState.TransitionOn)
                    firstPosition.X -= transitionOffset * 256; //make effect height/2 then 0
                else
                    firstPosition.X += transitionOffset * 512; //make effect height/2 then 0
                // Only the full version lists the global rows.
                if (Guide.IsTrialMode == false)
                {
                   
                    for (int i = 0; i < highscoresGlobal.Length; i++)
                    {
                        if (highscoresGlobal[i] != null)
                        {
                            String index = (i + 1 + (pageIndex * pageSize)) + ".";
                            Vector2 measureIndex = font.MeasureString(index);

                            Vector2 measureScore = font.MeasureString(Convert.ToString(highscoresGlobal[i].Score));

                            Vector2 measureFeet = font.MeasureString(Convert.ToString(highscoresGlobal[i].Feet));

                            batch.DrawString(font, index, firstPosition, Color.Black, 0f,
                            new Vector2(measureIndex.X, 0), 1.0f, SpriteEffects.None, 0f);

                            batch.DrawString(font, highscoresGlobal[i].Gamertag, new Vector2(firstPosition.X + 50, firstPosition.Y), Color.Black);

                            batch.DrawString(font, Convert.ToString(highscoresGlobal[i].Feet), new Vector2(firstPosition.X + 620f, firstPosition.Y), Color.Black, 0f,
                            new Vector2(measureFeet.X, 0), 1.0f, SpriteEffects.None, 0f);

                            batch.DrawString(font, Convert.ToString(highscoresGlobal[i].Score), new Vector2(firstPosition.X + 820f, firstPosition.Y), Color.Black, 0f,
                            new Vector2(measureScore.X, 0), 1.0f, SpriteEffects.None, 0f);
                        }
                        firstPosition.Y += (font.LineSpacing - 2);
                    }
                }
                else
                {
                    // The spaces in the prompt leave room for the X button sprite, drawn at a
                    // fixed spot at 0.6 scale.
                    batch.DrawString(font, "Press      to purchase the game",
                        new Vector2(viewport.Width / 2 - font.MeasureString("Press     to purchase the game").X / 2, viewport.Height / 2 - font.MeasureString("Press     to purchase the game.").Y / 2),
                        Color.DarkGray);
                    batch.Draw(buttonsX, new Vector2(470, 338), null, Color.White, 0f,
                    Vector2.Zero, .6f, SpriteEffects.None, 1f);
                }

            }
            string returnStr = "Return";
            string scoresStr = "";
            if (!showLocal)
               scoresStr = "Show Local";
            else
               scoresStr = "Show Global";

            string myScoreStr = " ";
            // The "My Score" label and its Y button appear only in the global view of the full
            // version.
            if (Guide.IsTrialMode == false)
                myScoreStr = "My Score";

                // The bottom hints use fixed pixel positions, and the button sprites are drawn at
                // half scale beside their labels.
                batch.DrawString(font, returnStr, new Vector2(1000, 553), Color.DarkGray);
                batch.DrawString(font, scoresStr, new Vector2(320, 553), Color.DarkGray);
          
            batch.Draw(buttonsB, new Vector2(930 + 10, 555), null, Color.White, 0f,
                Vector2.Zero, .5f, SpriteEffects.None, 1f);

            batch.Draw(buttonsA, new Vector2(250 + 10, 555), null, Color.White, 0f,
                Vector2.Zero, .5f, SpriteEffects.None, 1f);

            if (!showLocal)
                batch.DrawString(font, myScoreStr, new Vector2(320 , 608), Color.DarkGray);
            if (showLocal == false && Guide.IsTrialMode == false)
            { 
                batch.Draw(buttonsY, new Vector2(250 + 10, 610), null, Color.White, 0f,
                Vector2.Zero, .5f, SpriteEffects.None, 1f);
            }
            batch.End();
            base.Draw(gameTime);
        }
    }
}
