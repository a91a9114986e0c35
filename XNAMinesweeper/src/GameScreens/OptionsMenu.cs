/*
 * Builds an options menu of a theme button, music and SFX volume pickers and a back button,
 * stacked at x 640 from y 300 to 440. Pickers show the audio engine's 0–1 volumes as whole numbers
 * from 0 to 100, and Update writes them back every frame, so a change is heard immediately. Draw
 * layers background and title, then the entries drawn by the base menu, then the HUD and button
 * hints. Choosing the theme, Back or leaving the menu closes this screen and pushes the next one.
 */
using Microsoft.Xna.Framework;

using Xframework2;

namespace XNAMinesweeper.GameScreens
{
    internal class OptionsMenu : XMenuScreen
    {
        private NumberMenuItem sfxVolume;
        private NumberMenuItem musicVolume;

        public OptionsMenu()
            : base(false)
        {
            MenuChoice mc;
            mc = new MenuChoice("Change Theme");
            mc.Selected += new System.EventHandler<System.EventArgs>(ChangeTheme);
            mc.Position = new Vector2(640, 300);
            menuEntries.Add(mc);
            
            // The cast truncates, so a stored volume of 0.999 shows as 99 rather than 100.
            musicVolume = new NumberMenuItem("Music volume", (int)(XAudioEngine.MusicVolume * 100.0f));
            musicVolume.Position = new Vector2(640, 340);
            musicVolume.SetBottomLimit(0);
            musicVolume.SetTopLimit(100);
            menuEntries.Add(musicVolume);

            sfxVolume = new NumberMenuItem("SFX volume", (int)(XAudioEngine.SFXVolume * 100.0f));
            sfxVolume.Position = new Vector2(640, 380);
            sfxVolume.SetBottomLimit(0);
            sfxVolume.SetTopLimit(100);
            menuEntries.Add(sfxVolume);
            
            mc = new MenuChoice("Back");
            mc.Selected += new System.EventHandler<System.EventArgs>(Back);
            mc.Position = new Vector2(640, 440);
            menuEntries.Add(mc);
        }

        public override void Update(float dT)
        {
            // Converts 0–100 back to 0–1: a picker value of 40 sets volume 0.4.
            XAudioEngine.MusicVolume = musicVolume.Value * 0.01f;
            XAudioEngine.SFXVolume = sfxVolume.Value * 0.01f;
            base.Update(dT);
        }

        public override void Draw(Microsoft.Xna.Framework.Graphics.SpriteBatch batch, XPrimitiveBatch primitiveBatch)
        {
            batch.Begin(Microsoft.Xna.Framework.Graphics.SpriteBlendMode.AlphaBlend);

            batch.Draw(XTextureManager.GetTex2d("Background"), Vector2.Zero, Color.White);
            
            XTexture2D menuBG = XTextureManager.GetXTex2d("MenuBG");
            batch.Draw(menuBG.Tex, new Vector2(640, 360), null, Color.White, 0, new Vector2(menuBG.FrameWidth, menuBG.FrameHeight) * 0.5f, 1.0f, Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 0.0f);

            XFontManager.GetXFont("StandardFont").Print(batch, "Options", new Vector2(640, 200), Color.Black, 0.0f, 1.5f);

            // This batch is ended first so the entries base.Draw renders land above the background
            // and below the HUD pass that follows.
            batch.End();

            base.Draw(batch, primitiveBatch);

            batch.Begin(Microsoft.Xna.Framework.Graphics.SpriteBlendMode.AlphaBlend);

            batch.Draw(XTextureManager.GetTex2d("Hud"), Vector2.Zero, Color.White);

            // The Accept hint is hidden while a number picker is selected.
            if (!(menuEntries[selectedEntry] is NumberMenuItem))
            {
                batch.Draw(XTextureManager.GetTex2d("AButton"), new Vector2(120, 600), null, Color.White, 0.0f, new Vector2(20.0f), 1.0f, Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 0.0f);
                // The origin is half the height of "a", so the text is centred vertically on the
                // button row.
                XFontManager.GetXFont("StandardFont").Print(batch, "Accept", new Vector2(150, 600), Color.Black, 0.0f, new Vector2(0, XFontManager.GetXFont("StandardFont").Measure("a").Y/2.0f), 0.75f);
            }

            batch.Draw(XTextureManager.GetTex2d("BButton"), new Vector2(120, 640), null, Color.White, 0.0f, new Vector2(20.0f), 1.0f, Microsoft.Xna.Framework.Graphics.SpriteEffects.None, 0.0f);
            XFontManager.GetXFont("StandardFont").Print(batch, "Back", new Vector2(150, 640), Color.Black, 0.0f, new Vector2(0, XFontManager.GetXFont("StandardFont").Measure("a").Y / 2.0f), 0.75f);

            batch.End();
        }

        public void ChangeTheme(object sender, System.EventArgs e)
        {
            ExitScreen();
            // This screen is passed in so the theme screen has a reference to the options menu.
            screenManager.addScreen(new ThemeChangingScreen(this));
        }

        public void Back(object sender, System.EventArgs e)
        {
            ExitScreen();
            screenManager.addScreen(new MainMenu());
        }

        protected override void OnMenuExit()
        {
            // Leaving the menu goes to the main menu just like the Back entry.
            ExitScreen();
            screenManager.addScreen(new MainMenu());
        }
    }
}
