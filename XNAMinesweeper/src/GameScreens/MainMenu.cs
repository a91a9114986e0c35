/*
 * Top-level menu that builds a column of choices whose Selected events route to handlers, several
 * of which exit this screen and push the next one onto the screen manager. The set of choices
 * depends on whether the game runs in trial mode; Update compares that flag every frame and
 * rebuilds the list when it flips, so a purchase made mid-session swaps the menu without a
 * restart. Draw splits its sprite work around the base menu drawing so the panel lies under the
 * entries and the button prompts over them.
 */
using System;
using Xframework2;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace XNAMinesweeper.GameScreens
{
    class MainMenu : XMenuScreen
    {
        /// <summary>
        /// Trial-mode state as last seen when the menu was built; Update compares it with the live
        /// flag to detect a change.
        /// </summary>
        private bool trial;
        public MainMenu()
            : base(false)
        {
            trial = Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode;
            loadMenu();
        }

        /// <summary>
        /// Entries are spaced 40 pixels apart from y = 300, so the fifth, Credits, lands at 460. In
        /// trial mode Purchase takes 500 and Exit moves to 540; in the full game Exit takes 500,
        /// keeping the column without gaps.
        /// </summary>
        private void loadMenu()
        {
            MenuChoice choice;
            choice = new MenuChoice("Play Game");
            choice.Selected += new EventHandler<EventArgs>(PlayGame);
            choice.Position = new Vector2(640, 300);
            this.menuEntries.Add(choice);
            choice = new MenuChoice("Options");
            choice.Selected += new EventHandler<EventArgs>(ShowOptions);
            choice.Position = new Vector2(640, 340);
            this.menuEntries.Add(choice);
            choice = new MenuChoice("Controls");
            choice.Selected += new EventHandler<EventArgs>(ShowHelp);
            choice.Position = new Vector2(640, 380);
            this.menuEntries.Add(choice);
            choice = new MenuChoice("Fastest Times");
            choice.Selected += new EventHandler<EventArgs>(ShowHighScores);
            choice.Position = new Vector2(640, 420);
            this.menuEntries.Add(choice);
            choice = new MenuChoice("Credits");
            choice.Selected += new EventHandler<EventArgs>(ShowCredits);
            choice.Position = new Vector2(640, 460);
            this.menuEntries.Add(choice);
            if (Guide.IsTrialMode)
            {
                choice = new MenuChoice("Purchase Full Game");
                choice.Selected += new EventHandler<EventArgs>(Purchase);
                choice.Position = new Vector2(640, 500);
                this.menuEntries.Add(choice);

                choice = new MenuChoice("Exit Game");
                choice.Selected += new EventHandler<EventArgs>(ExitGame);
                choice.Position = new Vector2(640, 540);
                this.menuEntries.Add(choice);
            }
            else
            {
                choice = new MenuChoice("Exit Game");
                choice.Selected += new EventHandler<EventArgs>(ExitGame);
                choice.Position = new Vector2(640, 500);
                this.menuEntries.Add(choice);
            }
        }

        public override void OnInitialize()
        {
            XAudioEngine.PlayMusicTrack("Track1", true);
            base.OnInitialize();
            XTextureManager.AddTexture("Images/Untitled-1", "u", 1, 1);
        }

        public override void Update(float dT)
        {
            if (trial != Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode)
            {
                trial = Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode;
                // Cleared first because loadMenu only appends; without this the rebuilt entries
                // would be added after the old ones.
                this.menuEntries.Clear();
                loadMenu();
            }
            base.Update(dT);
        }

        public override void Draw(SpriteBatch batch, XPrimitiveBatch primitiveBatch)
        {
            batch.Begin(SpriteBlendMode.AlphaBlend);
            batch.Draw(XTextureManager.GetTex2d("Background"), Vector2.Zero, Color.White);
            


            XTexture2D menuTex = XTextureManager.GetXTex2d("MenuBG");
            batch.Draw(menuTex.Tex, new Vector2(640, 360), null, Color.White, 0, new Vector2(menuTex.FrameWidth, menuTex.FrameHeight) * 0.5f, 1, SpriteEffects.None, 0);
            XFontManager.GetXFont("StandardFont").Print(batch, "Main Menu", new Vector2(640, 200), Color.Black, 0, 1.5f);

            
            // The batch is ended before base.Draw, which receives the same batch, and reopened
            // afterwards for the prompts drawn on top of the entries.
            batch.End();
            

            base.Draw(batch, primitiveBatch);

            batch.Begin(SpriteBlendMode.AlphaBlend);
            batch.Draw(XTextureManager.GetTex2d("Hud"), Vector2.Zero, Color.White);
            batch.Draw(XTextureManager.GetTex2d("AButton"), new Vector2(120, 600), null, Color.White, 0, new Vector2(20), 1, SpriteEffects.None, 0);
            XFontManager.GetXFont("StandardFont").Print(batch, "Accept", new Vector2(150, 600), Color.Black, 0, new Vector2(0, XFontManager.GetXFont("StandardFont").Measure("a").Y / 2), 0.75f, SpriteEffects.None, 0);
            batch.Draw(XTextureManager.GetTex2d("BButton"), new Vector2(120, 640), null, Color.White, 0, new Vector2(20), 1, SpriteEffects.None, 0);
            XFontManager.GetXFont("StandardFont").Print(batch, "Back", new Vector2(150, 640), Color.Black, 0, new Vector2(0, XFontManager.GetXFont("StandardFont").Measure("a").Y / 2), 0.75f, SpriteEffects.None, 0);
            batch.End();
        }

        /// <summary>
        /// ShowHighScores, PlayGame, ShowCredits and ShowOptions share one pattern: exit this menu,
        /// then add the replacement screen.
        /// </summary>
        public void ShowHighScores(object sender, EventArgs e)
        {
            ExitScreen();
            screenManager.addScreen(new HighScoreDisplayScreen());
        }

        public void PlayGame(object sender, EventArgs e)
        {
            ExitScreen();
            screenManager.addScreen(new GameDifficultyMenu());
        }

        public void ShowHelp(object sender, EventArgs e)
        {
            screenManager.addScreen(new HelpScreen());
        }

        public void Purchase(object sender, EventArgs e)
        {
            // Purchasing needs a profile signed in to Live and allowed to buy content; if the
            // active player lacks any of these, the sign-in guide is shown and the profile is read
            // again before the second check decides whether to open the marketplace.
            SignedInGamer gamer = SignedInGamer.SignedInGamers[XInput.ActiveIndex];
            if (gamer == null || !gamer.IsSignedInToLive
                || !gamer.Privileges.AllowPurchaseContent)
            {
                Guide.ShowSignIn(1, true);
                gamer = SignedInGamer.SignedInGamers[XInput.ActiveIndex];
            }

            if (gamer != null && gamer.IsSignedInToLive
                && gamer.Privileges.AllowPurchaseContent)
            {
                Guide.ShowMarketplace(XInput.ActiveIndex);
            }
        }

        public void ShowCredits(object sender, EventArgs e)
        {
            ExitScreen();
            screenManager.addScreen(new CreditsScreen());
        }

        public void ShowOptions(object sender, EventArgs e)
        {
            ExitScreen();
            screenManager.addScreen(new OptionsMenu());
        }

        public void ExitGame(object sender, EventArgs e)
        {
            // In trial mode the exit choice opens the purchase prompt screen instead of quitting
            // the game.
            if(Guide.IsTrialMode)
            {
                screenManager.addScreen(new PurchaseFull());
            }
            else
            {
            screenManager.Game.Exit();
            }
        }

        protected override void OnMenuExit()
        {
            // Backing out of the main menu returns to the splash screen rather than quitting.
            ExitScreen();
            screenManager.addScreen(new SplashScreen());

            base.OnMenuExit();
        }
    }
}
