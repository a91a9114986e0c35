/*
 * Shows a static credits page and waits for the player to leave it. The background, centred menu
 * panel, title and the three text lines are drawn in one sprite batch, followed by the HUD and a
 * B-button "Back" hint. Pressing B closes this screen, opens a new MainMenu and plays the
 * "MenuBack" sound.
 */
#region Using statements
using Xframework2;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace XNAMinesweeper.GameScreens
{
    class CreditsScreen : XGameScreen
    {
        string[] text = { "Don't fear the sweeper!", 
                          "elteVia Studios", 
                          "Made By Alex Morgan"};

        public CreditsScreen()
            : base(false)
        {

        }

        /// <summary>
        /// Reacts only to a B press on the controller held in XInput.ActiveIndex; all other input
        /// is ignored. ExitScreen runs before the new MainMenu is added to the screen manager.
        /// </summary>
        public override void HandleEvents(float dT, XInput input)
        {
            if (input.ButtonPress(XInput.ActiveIndex, Buttons.B))
            {
                this.ExitScreen();
                screenManager.addScreen(new MainMenu());
                XAudioEngine.PlaySoundEffect("MenuBack");
            }
        }

        public override void Draw(SpriteBatch batch, XPrimitiveBatch primitiveBatch)
        {
            batch.Begin(SpriteBlendMode.AlphaBlend);
            batch.Draw(XTextureManager.GetTex2d("Background"), Vector2.Zero, Color.White);

            XTexture2D menuBG = XTextureManager.GetXTex2d("MenuBG");
            // The origin is half the frame size, so the panel's middle lands on the screen centre.
            batch.Draw(menuBG.Tex, new Vector2(ScreenDimensions.X / 2, ScreenDimensions.Y / 2), null, Color.White, 0f, new Vector2(menuBG.FrameWidth, menuBG.FrameHeight) * 0.5f, 1f, SpriteEffects.None, 0f);
            XFontManager.GetXFont("StandardFont").Print(batch, "Credits", new Vector2(ScreenDimensions.X / 2, 200), Color.Black,0f,1.5f);

            Vector2 position = new Vector2(ScreenDimensions.X / 2, ScreenDimensions.Y / 2);
            float offset = 40f;

            // The lines start at the screen centre and move 40 pixels down each time, so the three
            // lines sit at centre Y, +40 and +80.
            for (int i = 0; i < text.Length; i++)
            {
                XFontManager.GetXFont("StandardFont").Print(batch, text[i], position, Color.Black);
                position.Y += offset;
            }

            batch.Draw(XTextureManager.GetTex2d("Hud"), Vector2.Zero, Color.White);

            // The origin of (20, 20) centres the button icon on (120, 640). The label's origin is
            // half the height of "a", which puts the middle of the 0.75-scaled text on that same
            // line.
            batch.Draw(XTextureManager.GetTex2d("BButton"), new Vector2(120, 640), null, Color.White, 0f, new Vector2(20, 20), 1f, SpriteEffects.None, 0f);
            XFontManager.GetXFont("StandardFont").Print(batch, "Back", new Vector2(150, 640), Color.Black, 0f, new Vector2(0, XFontManager.GetXFont("StandardFont").Measure("a").Y / 2), 0.75f);

            
            
            batch.End();
            
        }
    }
}
