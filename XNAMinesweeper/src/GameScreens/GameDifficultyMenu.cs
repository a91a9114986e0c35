/*
 * Builds the difficulty menu as a column of choices at fixed screen positions. Each choice's
 * handler closes this screen and pushes a MainGameScreen with fixed board values, the custom board
 * creator, or the main menu. In trial mode Hard, Expert and Custom are marked inactive, and their
 * handlers go through handleTrialMode, which offers sign-in and the marketplace instead of
 * starting a game. The resume entry is active only when a file named "SaveGame" opens in the
 * storage container. Update rebuilds every entry when trial status changes, so the menu follows a
 * purchase made while it is on screen.
 */
using System;
using Xframework2;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using System.IO;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Graphics;

namespace XNAMinesweeper.GameScreens
{
    class GameDifficultyMenu : XMenuScreen
    {
        /// <summary>
        /// Trial status when the menu was last built; Update compares it with the current value to
        /// detect a change.
        /// </summary>
        private bool trial;
        /// <summary>
        /// Held in a field so checkForSaveFile can set its IsActive while the menu is being built.
        /// </summary>
        private MenuChoice resume;

        public GameDifficultyMenu()
            : base(true)
        {
            trial = Guide.IsTrialMode;
            loadMenu();
        }

        private void loadMenu()
        {
            MenuChoice easy = new MenuChoice("Easy");
            easy.Selected += Easy;
            easy.Position = new Vector2(640, 300);
            menuEntries.Add(easy);

            MenuChoice medium = new MenuChoice("Medium");
            medium.Selected += Medium;
            medium.Position = new Vector2(640, 340);
            menuEntries.Add(medium);

            MenuChoice hard = new MenuChoice("Hard");
            hard.Selected += Hard;
            hard.Position = new Vector2(640, 380);
            // The entry is still added when inactive, and the Hard handler checks trial mode again
            // on its own.
            hard.IsActive = !Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode;
            menuEntries.Add(hard);

            MenuChoice expert = new MenuChoice("Expert");
            expert.Selected += Expert;
            expert.Position = new Vector2(640, 420);
            expert.IsActive = !Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode;
            menuEntries.Add(expert);

            MenuChoice custom = new MenuChoice("Custom");
            custom.Selected += Custom;
            custom.Position = new Vector2(640, 460);
            custom.IsActive = !Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode;
            menuEntries.Add(custom);

            resume = new MenuChoice("Resume saved game");
            resume.Selected += this.ResumeGame;
            resume.Position = new Vector2(640, 500);
            // Must run after resume is created and before it is added, since it writes to that
            // field.
            this.checkForSaveFile();
            menuEntries.Add(resume);

            MenuChoice back = new MenuChoice("Back");
            back.Selected += Back;
            back.Position = new Vector2(640, 560);
            menuEntries.Add(back);
        }

        /// <summary>
        /// Turns the resume entry off when no storage device is set; otherwise it probes for the
        /// save file in the game's container and turns the entry on only if the file opens.
        /// </summary>
        private void checkForSaveFile()
        {
            if (XStorageDeviceHandler.Device == null)
            {
                resume.IsActive = false;
                return;
            }

            StorageContainer container = XStorageDeviceHandler.Device.OpenContainer("XNAMinesweeper");
            string filename = Path.Combine(container.Path, "SaveGame");

            try
            {
                // The reader only tests that the file exists and is closed at once; only a missing
                // file is caught here.
                StreamReader read = new StreamReader(filename);
                resume.IsActive = true;
                read.Close();
            }
            catch (FileNotFoundException)
            {
                resume.IsActive = false;
            }

            container.Dispose();
        }

        public override void Update(float dT)
        {
            // Clearing first keeps the entries from being added twice, and the rebuild also runs
            // the save-file check again.
            if (this.trial != Guide.IsTrialMode)
            {
                this.trial = Guide.IsTrialMode;
                this.menuEntries.Clear();
                this.loadMenu();
            }

            base.Update(dT);
        }

        public void ResumeGame(Object sender, EventArgs e)
        {
            // The resume entry can be inactive when no save was found, so selecting it then does
            // nothing.
            if (((MenuChoice)sender).IsActive)
            {
                this.ExitScreen();
                // Passes the same file name that checkForSaveFile probes.
                this.screenManager.addScreen(new MainGameScreen("SaveGame"));
            }
        }

        public override void Draw(SpriteBatch batch, XPrimitiveBatch primitiveBatch)
        {
            // Drawing is split around base.Draw so the background, panel and title lie beneath the
            // menu entries, and the HUD and button hints lie above them.
            batch.Begin(SpriteBlendMode.Additive);
            batch.Draw(XTextureManager.GetTex2d("Background"), Vector2.Zero, Color.White);

            XTexture2D menu = XTextureManager.GetXTex2d("MenuBG");
            // An origin of half the frame size centres the panel on (640, 360).
            batch.Draw(menu.Tex, new Vector2(640, 360), null, Color.White, 0.0f, new Vector2(menu.FrameWidth, menu.FrameHeight) * 0.5f, 1.0f, SpriteEffects.None, 0.0f);

            XFontManager.GetXFont("StandardFont").Print(batch, "Select game", new Vector2(640, 200), Color.Black, 0.0f, 1.5f, SpriteEffects.None, 0.0f);

            batch.End();
            base.Draw(batch, primitiveBatch);
            batch.Begin(SpriteBlendMode.Additive);
            batch.Draw(XTextureManager.GetTex2d("Hud"), Vector2.Zero, Color.White);
            batch.Draw(XTextureManager.GetTex2d("AButton"), new Vector2(120, 600), null, Color.White, 0.0f, new Vector2(20), 1.0f, SpriteEffects.None, 0.0f);
            // An origin of half the height of "a" centres the label vertically on the button's y
            // of 600.
            XFontManager.GetXFont("StandardFont").Print(batch, "Accept", new Vector2(150, 600), Color.Black, 0.0f, new Vector2(0, XFontManager.GetXFont("StandardFont").Measure("a").Y / 2.0f), 0.75f, SpriteEffects.None, 0.0f);
            batch.Draw(XTextureManager.GetTex2d("BButton"), new Vector2(120, 640), null, Color.White, 0.0f, new Vector2(20), 1.0f, SpriteEffects.None, 0.0f);
            XFontManager.GetXFont("StandardFont").Print(batch, "Back", new Vector2(150, 640), Color.Black, 0.0f, new Vector2(0, XFontManager.GetXFont("StandardFont").Measure("a").Y / 2.0f), 0.75f, SpriteEffects.None, 0.0f);
            batch.End();
        }

        public void Easy(Object sender, EventArgs e)
        {
            this.ExitScreen();
            // Each difficulty passes fixed board values and a game type name to MainGameScreen.
            screenManager.addScreen(new MainGameScreen(10, 10, 9, "Easy"));
        }

        public void Medium(Object sender, EventArgs e)
        {
            this.ExitScreen();
            screenManager.addScreen(new MainGameScreen(16, 16, 40, "Medium"));
        }

        public void Hard(Object sender, EventArgs e)
        {
            // In trial mode handleTrialMode returns false, so the game is not started.
            if (this.handleTrialMode())
            {
                this.ExitScreen();
                screenManager.addScreen(new MainGameScreen(30, 16, 99, "Hard"));
            }
        }

        public void Expert(Object sender, EventArgs e)
        {
            if (this.handleTrialMode())
            {
                this.ExitScreen();
                screenManager.addScreen(new MainGameScreen(50, 50, 450, "Expert"));
            }
        }

        public void Custom(Object sender, EventArgs e)
        {
            if (this.handleTrialMode())
            {
                this.ExitScreen();
                screenManager.addScreen(new CustomGameCreatorScreen());
            }
        }

        public void Back(Object sender, EventArgs e)
        {
            this.ExitScreen();
            screenManager.addScreen(new MainMenu());
        }

        /// <summary>
        /// Backing out of the menu does the same as the Back entry.
        /// </summary>
        protected override void OnMenuExit()
        {
            this.ExitScreen();
            screenManager.addScreen(new MainMenu());
        }

        /// <summary>
        /// Returns true only outside trial mode. In trial mode it shows the sign-in prompt for one
        /// pane when the active player's gamer is missing, not on Live or not allowed to buy
        /// content. It then reads the gamer again and opens the marketplace only if that gamer
        /// qualifies. It returns false in every trial case, so callers never start a locked mode.
        /// </summary>
        private bool handleTrialMode()
        {
            if (Guide.IsTrialMode)
            {
                SignedInGamer gamer = Gamer.SignedInGamers[XInput.ActiveIndex];
                if (gamer == null || !gamer.IsSignedInToLive || !gamer.Privileges.AllowPurchaseContent)
                {
                    Guide.ShowSignIn(1, true);
                    gamer = Gamer.SignedInGamers[XInput.ActiveIndex];
                }

                if (gamer != null && gamer.IsSignedInToLive && gamer.Privileges.AllowPurchaseContent)
                {
                    Guide.ShowMarketplace(XInput.ActiveIndex);
                }

                return false;
            }

            return true;
        }
    }
}
