/*
 * Shows the result of a finished game over the MainGameScreen that produced it and offers play
 * again, replay or return to menu. The constructor reads the game's stats once and plays a sound
 * chosen by the outcome. For a won game that is not trial, not Custom and not a replay, it records
 * the time on that game type's board and keeps the returned rank. Draw uses that rank and the
 * trial flag to choose an extra line. Play again and replay close only this screen and leave the
 * game screen running, while exiting closes both and opens the main menu.
 */
using System;
using Xframework2;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;

namespace XNAMinesweeper.GameScreens
{
    class GameOverScreen : XMenuScreen
    {
        private const string loseText = "Game Over, you hit a mine! =[";
        private const string winText = "You won! :D";
        /// <summary>
        /// The finished game; the handlers reset it, replay it or close it.
        /// </summary>
        private MainGameScreen gameScreen;

        /// <summary>
        /// Captured once in the constructor; Draw reads the outcome and time from it each frame.
        /// </summary>
        private GameStats stats;

        private string gamertag;
        /// <summary>
        /// Rank returned by AddHighScore; -1 means no score was recorded and hides the fastest-time
        /// line.
        /// </summary>
        private int index = -1;

        public GameOverScreen(MainGameScreen game)
            : base(true)
        {
            this.gameScreen = game;

            XMenuEntry play = new MenuChoice("Play again");
            play.Selected += this.PlayAgain;
            play.Position = new Vector2(640, 300);
            this.menuEntries.Add(play);

            XMenuEntry replay = new MenuChoice("Show Replay");
            replay.Selected += this.ShowReplay;
            replay.Position = new Vector2(640, 340);
            this.menuEntries.Add(replay);

            XMenuEntry exit = new MenuChoice("Exit to menu");
            exit.Selected += this.ExitToMenu;
            exit.Position = new Vector2(640, 380);
            this.menuEntries.Add(exit);


            this.stats = game.GetGameStats();
            if (stats.Won)
            {
                XAudioEngine.PlaySoundEffect("Clapping");
            }
            else
            {
                XAudioEngine.PlaySoundEffect("Boo", 0.5f);
            }
            
            // Custom boards, trial play and replays never reach the high score board.
            if (stats.Won && !Guide.IsTrialMode && stats.GameType != "Custom" && !this.stats.PlayingReplay)
            {
                HighScoreBoard boards = new HighScoreBoard(stats.GameType);
                SignedInGamer gamer = Gamer.SignedInGamers[XInput.ActiveIndex];
                if (gamer != null)
                {
                    this.gamertag = gamer.Gamertag;
                }
                else
                {
                    this.gamertag = "An anonymous ninja!";
                }

                // Time is scaled by 0.001 before storing, so 45230 becomes 45.23; Draw shows the
                // same scaled value.
                this.index = boards.AddHighScore(this.gamertag, stats.Time * 0.001f);
            }
        }

        public override void Draw(SpriteBatch batch, XPrimitiveBatch primitiveBatch)
        {
            batch.Begin(SpriteBlendMode.Additive);

            XTexture2D title = XTextureManager.GetXTex2d(this.stats.Won ? "YouWin" : "YouLose");
            batch.Draw(title.Tex, new Vector2(640, 360), null, Color.White, 0.0f, new Vector2(title.FrameWidth, title.FrameHeight) * 0.5f, 1.0f, SpriteEffects.None, 0.0f);

            XFontManager.GetXFont("StandardFont").Print(batch, ((this.stats.Won) ? winText : loseText), new Vector2(640, 200), Color.Black, 0.0f, 1.0f, SpriteEffects.None, 0.0f);

            
            // A trial win never records a score, so a purchase prompt is shown in its place.
            if (this.stats.Won && Guide.IsTrialMode)
            {
                XFontManager.GetXFont("StandardFont").Print(
                    batch,
                    "Purchase the full game for high scores!",
                    new Vector2(640, 235),
                    Color.Black,
                    0.0f,
                    0.75f,
                    SpriteEffects.None,
                    0.0f
                );
            }
            else if (this.index != -1)
            {
                XFontManager.GetXFont("StandardFont").Print(
                    batch,
                    "NEW FASTEST TIME! (" + (index+1) + ": " + this.gamertag + " - " + (this.stats.Time * 0.001) + ")",
                    new Vector2(640, 235),
                    Color.Black,
                    0.0f,
                    0.75f,
                    SpriteEffects.None,
                    0.0f
                );
            }

            batch.Draw(XTextureManager.GetTex2d("AButton"), new Vector2(120, 600), null, Color.White, 0.0f, new Vector2(20), 1.0f, SpriteEffects.None, 0.0f);

            XFontManager.GetXFont("StandardFont").Print(batch, "Accept", new Vector2(150, 600), Color.Black, 0.0f, new Vector2(0, XFontManager.GetXFont("StandardFont").Measure("a").Y / 2.0f), 0.75f, SpriteEffects.None, 0.0f);
            batch.Draw(XTextureManager.GetTex2d("BButton"), new Vector2(120, 640), null, Color.White, 0.0f, new Vector2(20), 1.0f, SpriteEffects.None, 0.0f);
            XFontManager.GetXFont("StandardFont").Print(batch, "Main Menu", new Vector2(150, 640), Color.Black, 0.0f, new Vector2(0, XFontManager.GetXFont("StandardFont").Measure("a").Y / 2.0f), 0.75f, SpriteEffects.None, 0.0f);

            batch.End();
            // Called after End so the menu entries draw on top of the result art.
            base.Draw(batch, primitiveBatch);
        }

        public void PlayAgain(Object sender, EventArgs e)
        {
            // Reuses the existing game screen beneath instead of creating a new one.
            this.gameScreen.ResetBoard(false);
            this.ExitScreen();
        }

        public void ShowReplay(Object sender, EventArgs e)
        {
            this.gameScreen.ShowReplay();
            this.ExitScreen();
        }

        public void ExitToMenu(Object sender, EventArgs e)
        {
            this.ExitScreen();
            // The game screen is still open beneath this one, so both are closed before the main
            // menu is added.
            this.gameScreen.ExitScreen();
            screenManager.addScreen(new MainMenu());
        }

        public void ExitGame(Object sender, EventArgs e)
        {
            screenManager.Game.Exit();
        }

        /// <summary>
        /// Backing out does the same as Exit to menu.
        /// </summary>
        protected override void OnMenuExit()
        {
            this.ExitScreen();
            this.gameScreen.ExitScreen();
            screenManager.addScreen(new MainMenu());
        }
    }
}
