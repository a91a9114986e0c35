/*
 * Shows the ten fastest recorded times for one difficulty at a time and lets the player cycle
 * through the difficulties with left and right input. Each change of selection builds a new
 * HighScoreBoard for the chosen difficulty name and replaces the cached scores list, so Draw only
 * reads that cached list. Pressing B queues the main menu and closes this screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xframework2;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace XNAMinesweeper.GameScreens
{
    class HighScoreDisplayScreen : XGameScreen
    {
        /// <summary>
        /// Difficulty names passed to HighScoreBoard and printed in the title; left and right step
        /// through them in this order.
        /// </summary>
        string[] difficultys = new string[]{ "Easy", "Medium", "Hard", "Expert" };
        /// <summary>
        /// Index into difficultys, kept within 0 to Length-1 by the wrap-around in HandleEvents; it
        /// starts at 0, so the screen opens on "Easy".
        /// </summary>
        int currentChoice;

        HighScoreBoard board;
        List<HighScore> scores;

        public HighScoreDisplayScreen() : base(false)
        {
            // Loads scores up front so Draw has a list to read on its very first frame.
            board = new HighScoreBoard(difficultys[currentChoice]);
            scores = board.GetHighscoresForDisplay();
        }

        public override void HandleEvents(float dT, XInput input)
        {
            // The D-pad or either thumbstick pushed left steps back one difficulty; these are
            // press checks, so holding the input does not repeat.
            if (input.ButtonPress(XInput.ActiveIndex, Buttons.DPadLeft) || input.ButtonPress(XInput.ActiveIndex, Buttons.LeftThumbstickLeft) || input.ButtonPress(XInput.ActiveIndex, Buttons.RightThumbstickLeft))
            {
                currentChoice--;
                if (currentChoice < 0)
                {
                    // Wraps from the first difficulty to the last.
                    currentChoice = difficultys.Length - 1;
                }

                XAudioEngine.PlaySoundEffect("MenuMove");

                // Reloads from the newly chosen difficulty so the cached list matches the name
                // Draw prints in the title.
                board = new HighScoreBoard(difficultys[currentChoice]);
                scores = board.GetHighscoresForDisplay();
            }
            if (input.ButtonPress(XInput.ActiveIndex, Buttons.DPadRight) || input.ButtonPress(XInput.ActiveIndex, Buttons.LeftThumbstickRight) || input.ButtonPress(XInput.ActiveIndex, Buttons.RightThumbstickRight))
            {
                currentChoice++;
                // With four names, stepping right from index 3 gives 4, which is past the last
                // index, so it wraps to 0.
                if (currentChoice > difficultys.Length - 1)
                {
                    currentChoice = 0;
                }

                XAudioEngine.PlaySoundEffect("MenuMove");

                board = new HighScoreBoard(difficultys[currentChoice]);
                scores = board.GetHighscoresForDisplay();
            }
            if (input.ButtonPress(XInput.ActiveIndex, Buttons.B))
            {
                screenManager.addScreen(new MainMenu());
                XAudioEngine.PlaySoundEffect("MenuBack");
                ExitScreen();
            }
        }

        public override void Draw(SpriteBatch batch, XPrimitiveBatch primitiveBatch)
        {
            batch.Begin(SpriteBlendMode.AlphaBlend);
            batch.Draw(XTextureManager.GetTex2d("Background"), Vector2.Zero, Color.White);

            XTexture2D backTex = XTextureManager.GetXTex2d("MenuBG");
            // Drawn at screen point 640,360 with its origin at half the frame size, so the panel
            // is centred on that point.
            batch.Draw(backTex.Tex, new Vector2(640, 360), null, Color.White, 0, new Vector2(backTex.FrameWidth, backTex.FrameHeight) * 0.5f, 1, SpriteEffects.None, 0);

            XFont font = XFontManager.GetXFont("StandardFont");
            font.Print(batch, "Fastest Times: " +difficultys[currentChoice], new Vector2(640, 200), Color.Black);
            // Always ten rows: real entries first, then placeholders. With 3 scores, rows 4 to 10
            // read "??? - ???"; entries past the tenth are not shown.
            for (int i = 0; i < 10; ++i)
            {
                string text;
                if (i < scores.Count)
                {
                    text = (i + 1).ToString() + ": " + scores[i].Name + " - " + scores[i].Time.ToString();
                }
                else
                {
                    text = (i + 1).ToString() + ": ??? - ???";
                }
                // Rows are 25 pixels apart starting at y 300, so row 10 sits at y 525; text is
                // printed at half scale.
                font.Print(batch, text, new Vector2(640, 300 + 25 * i), Color.Black, 0, 0.5f, SpriteEffects.None, 0);                
            }

            //render the lower hud
            batch.Draw(XTextureManager.GetTex2d("Hud"), Vector2.Zero, Color.White);

            //key hints
            batch.Draw(XTextureManager.GetTex2d("BButton"), new Vector2(120, 640), null, Color.White, 0, new Vector2(20, 20), 1, SpriteEffects.None, 0);
            // The origin is half the height of "a", which vertically centres the label on y 640,
            // level with the button icon centred at the same height.
            XFontManager.GetXFont("StandardFont").Print(batch, "Back", new Vector2(150, 640), Color.Black, 0, new Vector2(0, XFontManager.GetXFont("StandardFont").Measure("a").Y / 2), 0.75f, SpriteEffects.None, 0);
            batch.End();
        }
    }
}
