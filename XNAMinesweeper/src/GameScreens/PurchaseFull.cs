/*
 * Shows a closing screen with a thank-you title and four lines listing what the full game unlocks.
 * It reads no input; HandleEvents quits the game once the screen's lifetime reaches 10000 in
 * ScreenLifeTime's units. Draw layers background, menu frame, title, text lines and HUD in a
 * single sprite batch.
 */
using Xframework2;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace XNAMinesweeper.GameScreens
{
    class PurchaseFull : XGameScreen
    {
        private string[] text = { "Purchase the full game to unlock:", "Hard, Expert and Custom games!", "New themes!", "Fastest time score boards!" };

        public PurchaseFull()
            : base(false)
        {
        }

        public override void HandleEvents(float dT, XInput input)
        {
            if (ScreenLifeTime >= 10000.0f)
                screenManager.QuitGame();
        }

        public override void Draw(SpriteBatch batch, XPrimitiveBatch primitiveBatch)
        {
            batch.Begin(SpriteBlendMode.AlphaBlend);

            batch.Draw(XTextureManager.GetTex2d("Background"), Vector2.Zero, Color.White);

            XTexture2D menuBG = XTextureManager.GetXTex2d("MenuBG");
            batch.Draw(menuBG.Tex, new Vector2(640, 360), null, Color.White, 0, new Vector2(menuBG.FrameWidth, menuBG.FrameHeight) * 0.5f, 1.0f, SpriteEffects.None, 0.0f);
            
            XFontManager.GetXFont("StandardFont").Print(batch, "Thanks for playing =]", new Vector2(640, 200), Color.Black, 0.0f, 1.5f);
            
            // The lines begin at the screen centre and step 40 pixels down, landing at y 360, 400,
            // 440 and 480.
            Vector2 pos = new Vector2(640, 360);
            float multiplier = 40.0f;

            for (int i = 0; i < text.Length; i++)
            {
                XFontManager.GetXFont("StandardFont").Print(batch, text[i], pos, Color.Black);
                pos.Y += multiplier;
            }

            batch.Draw(XTextureManager.GetTex2d("Hud"), Vector2.Zero, Color.White);

            batch.End();
        }
    }
}
