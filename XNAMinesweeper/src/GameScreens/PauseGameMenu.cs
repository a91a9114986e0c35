/*
 * Pause menu shown over a running MainGameScreen, which it holds so it can call ResetBoard,
 * SaveGame and ExitScreen on it. It builds five choices spaced 40 pixels apart and wires each one
 * to a handler, greying out "Save and exit" when no storage device is present. While the menu is
 * open, the entries are rebuilt whenever trial mode changes. Handlers that leave the game also
 * close the game screen and queue MainMenu.
 */
using System;
using Xframework2;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;

namespace XNAMinesweeper.GameScreens
{
    class PauseGameMenu : XMenuScreen
    {
        MainGameScreen game;
        /// <summary>
        /// Trial mode as seen at the last menu build, compared on each Update.
        /// </summary>
        bool trial;

        public PauseGameMenu(MainGameScreen game)
            : base(true)
        {
            this.game = game;

            trial = Guide.IsTrialMode;

            loadMenu();
        }

        private void loadMenu()
        {
            MenuChoice choice = new MenuChoice("Resume game");
            choice.Selected += new EventHandler<EventArgs>(ResumeGame);
            choice.Position = new Vector2(640, 300);
            menuEntries.Add(choice);

            choice = new MenuChoice("New game");
            choice.Selected += new EventHandler<EventArgs>(PlayAgain);
            choice.Position = new Vector2(640, 340);
            menuEntries.Add(choice);

            choice = new MenuChoice("Controls");
            choice.Selected += new EventHandler<EventArgs>(ShowHelp);
            choice.Position = new Vector2(640, 380);
            menuEntries.Add(choice);

            choice = new MenuChoice("Save and exit");
            choice.Selected += new EventHandler<EventArgs>(Save);
            choice.Position = new Vector2(640, 420);

            // Without a storage device the save choice is shown but marked inactive.
            if (XStorageDeviceHandler.Device == null)
            {
                choice.IsActive = false;
            }

            menuEntries.Add(choice);

            choice = new MenuChoice("Exit to menu");
            choice.Selected += new EventHandler<EventArgs>(ExitToMenu);
            choice.Position = new Vector2(640, 460);
            menuEntries.Add(choice);
        }

        public override void Update(float dT)
        {
            // A change in trial mode rebuilds the menu; the rebuild also checks again whether a
            // storage device is present.
            if (trial != Guide.IsTrialMode)
            {
                trial = Guide.IsTrialMode;

                //reload menu
                menuEntries.Clear();
                loadMenu();
            }
            base.Update(dT);
        }

        public override void Draw(SpriteBatch batch, XPrimitiveBatch primitiveBatch)
        {
            batch.Begin(SpriteBlendMode.AlphaBlend);
            XTexture2D tex = XTextureManager.GetXTex2d("MenuBG");
            batch.Draw(tex.Tex, new Vector2(640, 360), null, Color.White, 0, new Vector2(tex.FrameWidth, tex.FrameHeight) * 0.5f, 1, SpriteEffects.None, 0);
            XFontManager.GetXFont("StandardFont").Print(batch, "Game paused", new Vector2(640, 200), Color.Black, 0, 1.5f, SpriteEffects.None, 0);

            //key hints
            batch.Draw(XTextureManager.GetTex2d("AButton"), new Vector2(120, 600), null, Color.White, 0, new Vector2(20, 20), 1, SpriteEffects.None, 0);
            XFontManager.GetXFont("StandardFont").Print(batch, "Accept", new Vector2(150, 600), Color.Black, 0, new Vector2(0, XFontManager.GetXFont("StandardFont").Measure("a").Y/2), 0.75f, SpriteEffects.None, 0);
            batch.Draw(XTextureManager.GetTex2d("BButton"), new Vector2(120, 640), null, Color.White, 0, new Vector2(20, 20), 1, SpriteEffects.None, 0);
            XFontManager.GetXFont("StandardFont").Print(batch, "Back", new Vector2(150, 640), Color.Black, 0, new Vector2(0, XFontManager.GetXFont("StandardFont").Measure("a").Y / 2), 0.75f, SpriteEffects.None, 0);
            batch.End();

            base.Draw(batch, primitiveBatch);
        }

        protected override void OnMenuExit()
        {
            ExitScreen();
            base.OnMenuExit();
        }

        public void PlayAgain(object sender, EventArgs e)
        {
            // Passing false starts a new game on the same MainGameScreen, and closing the menu
            // returns to it.
            game.ResetBoard(false);
            ExitScreen();
        }

        public void ResumeGame(object sender, EventArgs e)
        {
            // Closing the menu is enough; the game screen underneath was never removed.
            ExitScreen();
        }

        public void ExitToMenu(object sender, EventArgs e)
        {
            // Both screens are closed and the main menu is queued, so nothing of this game stays
            // open.
            ExitScreen();
            game.ExitScreen();
            screenManager.addScreen(new MainMenu());
        }

        public void ShowHelp(object sender, EventArgs e)
        {
            screenManager.addScreen(new HelpScreen());
        }

        public void Save(object sender, EventArgs e)
        {
            // Checks the device again at selection time, since a rebuild may not have run since
            // the device was removed.
            if (XStorageDeviceHandler.Device == null)
            {
                return;
            }
            ExitScreen();
            // Saving happens before the game screen exits, while its board and move log still
            // exist.
            game.SaveGame();
            game.ExitScreen();
            screenManager.addScreen(new MainMenu());
        }
    }
}
