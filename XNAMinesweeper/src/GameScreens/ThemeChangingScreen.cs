/*
 * Lets the player browse the installed themes with left and right input, preview up to five of
 * them in a strip and apply one with A. The index into the theme list is the only moving state;
 * HandleEvents keeps it inside the list and Draw centres the strip on it. Applying is blocked in
 * trial mode, where A instead leads to sign-in and the marketplace; B sets the calling menu's
 * DrawMenu flag back to true and opens a new options menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xframework2;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace XNAMinesweeper.GameScreens
{
    class ThemeChangingScreen : XGameScreen
    {
        /// <summary>
        /// Theme names fetched once in the constructor; currentTheme indexes this list.
        /// </summary>
        List<string> themes;
        int currentTheme;
        /// <summary>
        /// Menu that opened this screen; its DrawMenu flag is set back to true when B leaves.
        /// </summary>
        XMenuScreen sender;

        public ThemeChangingScreen(XMenuScreen sender):base(true)
        {
            themes=ThemeChanger.GetAllThemes();
            currentTheme = ThemeChanger.GetAllThemes().IndexOf(ThemeChanger.CurrentTheme);
            this.sender = sender;
        }


        public override void HandleEvents(float dT, XInput input)
        {
            if (input.ButtonPress(XInput.ActiveIndex, Buttons.LeftThumbstickLeft)||input.ButtonPress(XInput.ActiveIndex, Buttons.RightThumbstickLeft)||input.ButtonPress(XInput.ActiveIndex,Buttons.DPadLeft))
            {
                // Movement stops at either end rather than wrapping, and the move sound plays only
                // when the index actually changes.
                if (currentTheme > 0)
                {
                    currentTheme--;
                    XAudioEngine.PlaySoundEffect("MenuMove");
                }

            }
            if (input.ButtonPress(XInput.ActiveIndex, Buttons.LeftThumbstickRight) || input.ButtonPress(XInput.ActiveIndex, Buttons.RightThumbstickRight) || input.ButtonPress(XInput.ActiveIndex, Buttons.DPadRight))
            {
                if (currentTheme < themes.Count -1)
                {
                    currentTheme++;
                    XAudioEngine.PlaySoundEffect("MenuMove");
                }
            }
            if (input.ButtonPress(XInput.ActiveIndex, Buttons.A))
            {
                // handleTrialMode returns true only in the full game, so a trial player never
                // reaches LoadTheme.
                if (handleTrialMode())
                {
                    ThemeChanger.LoadTheme(themes[currentTheme]);
                    XAudioEngine.PlaySoundEffect("MenuAdvance");
                }
            }
            if (input.ButtonPress(XInput.ActiveIndex, Buttons.B))
            {
                sender.DrawMenu = true;
                ExitScreen();
                screenManager.addScreen(new OptionsMenu());
                XAudioEngine.PlaySoundEffect("MenuBack");
            }
        }

        /// <summary>
        /// In trial mode it tries to get a profile signed in to Live and allowed to purchase,
        /// re-reading it after the sign-in guide, and opens the marketplace if that succeeds;
        /// either way it then returns false.
        /// </summary>
        private bool handleTrialMode()
        {
            if (Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode)
            {
                Microsoft.Xna.Framework.GamerServices.SignedInGamer gamer = Microsoft.Xna.Framework.GamerServices.SignedInGamer.SignedInGamers[XInput.ActiveIndex];
                if (gamer == null || !gamer.IsSignedInToLive
                || !gamer.Privileges.AllowPurchaseContent)
                {
                    Microsoft.Xna.Framework.GamerServices.Guide.ShowSignIn(1, true);
                    gamer = Microsoft.Xna.Framework.GamerServices.SignedInGamer.SignedInGamers[XInput.ActiveIndex];
                }

                if (gamer != null && gamer.IsSignedInToLive
                    && gamer.Privileges.AllowPurchaseContent)
                {
                    Microsoft.Xna.Framework.GamerServices.Guide.ShowMarketplace(XInput.ActiveIndex);
                }
                return false;
            }
            return true;
        }

        public override void Draw(SpriteBatch batch, XPrimitiveBatch primitiveBatch)
        {
            batch.Begin(SpriteBlendMode.AlphaBlend);
            batch.Draw(XTextureManager.GetTex2d("Background"), Vector2.Zero, Color.White);
            XTexture2D menuTex = XTextureManager.GetXTex2d("MenuBG");
            batch.Draw(menuTex.Tex, new Vector2(640, 360), null, Color.White, 0, new Vector2(menuTex.FrameWidth, menuTex.FrameHeight) * 0.5f, 1, SpriteEffects.None, 0);
            XFont font = XFontManager.GetXFont("StandardFont");
            font.Print(batch, "Theme Selection", new Vector2(640, 200), Color.Black, 0, 1.5f);
            font.Print(batch,themes[currentTheme], new Vector2(640, 400), Color.Black);
            // Five slots, t from currentTheme - 2 to currentTheme + 2, map to offset 1 to 5 and x
            // = 213, 426, 639, 852, 1065. Slot 3 is the current theme, drawn at alpha 1 and scale
            // 1.5; slots 2 and 4 get alpha 0.8 and scale 1.0; slots 1 and 5 get alpha 0.6 and
            // scale 0.5.
            int offset = 1;
            for (int t = currentTheme - 2; t < currentTheme + 3; t++)
            {
                if (t >= 0 && t < themes.Count)
                {
                    menuTex = XTextureManager.GetXTex2d(themes[t] + "Preview");
                    batch.Draw(menuTex.Tex, new Vector2(213 * offset,500), null, new Color(new Vector4(1, 1, 1, 1 - Math.Abs(offset - 3) * 0.2f)), 0, new Vector2(menuTex.FrameWidth, menuTex.FrameHeight) * 0.5f, 1.5f - (Math.Abs(offset - 3) * 0.5f), SpriteEffects.None, 0);
                }
                // Offset advances even for indices outside the list, so near either end the
                // existing previews keep their slots instead of shifting toward the centre.
                offset++;
            }

            batch.Draw(XTextureManager.GetTex2d("Hud"), Vector2.Zero, Color.White);
            batch.Draw(XTextureManager.GetTex2d("AButton"), new Vector2(120, 600), null, Color.White, 0, new Vector2(20), 1, SpriteEffects.None, 0);
            XFontManager.GetXFont("StandardFont").Print(batch, "Apply theme", new Vector2(150, 600), Color.Black, 0, new Vector2(0, XFontManager.GetXFont("StandardFont").Measure("a").Y / 2), 0.75f, SpriteEffects.None, 0);
            batch.Draw(XTextureManager.GetTex2d("BButton"), new Vector2(120, 640), null, Color.White, 0, new Vector2(20), 1, SpriteEffects.None, 0);
            XFontManager.GetXFont("StandardFont").Print(batch, "Back", new Vector2(150, 640), Color.Black, 0, new Vector2(0, XFontManager.GetXFont("StandardFont").Measure("a").Y / 2), 0.75f, SpriteEffects.None, 0);
            batch.End();
        }
    }
}
