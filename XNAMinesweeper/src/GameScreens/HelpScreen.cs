/*
 * Shows a static controller-layout page over the shared menu background and leaves when B is
 * pressed. OnInitialize registers the layout image under the key that Draw later fetches, so
 * initialization has to run before the first draw.
 */
using Xframework2;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

namespace XNAMinesweeper.GameScreens
{
    class HelpScreen : XGameScreen
    {
        public HelpScreen()
            : base(false)
        { }


        public override void OnInitialize()
        {
            XTextureManager.AddTexture("Images/ControllerLayout", "ControllerLayout", 1, 1);
            base.OnInitialize();
        }

        public override void HandleEvents(float dT, XInput input)
        {

            if (input.ButtonPress(XInput.ActiveIndex, Buttons.B))
            {
                ExitScreen();
                XAudioEngine.PlaySoundEffect("MenuBack");
            }
        }

        public override void Draw(SpriteBatch batch, XPrimitiveBatch primitiveBatch)
        {
            batch.Begin(SpriteBlendMode.AlphaBlend);

            batch.Draw(XTextureManager.GetTex2d("Background"), Vector2.Zero, Color.White);

            XTexture2D menuTex = XTextureManager.GetXTex2d("MenuBG");
            // The origin is half the frame size, so the panel is centred on (640, 360) rather than
            // hung from its top-left corner.
            batch.Draw(menuTex.Tex, new Vector2(640, 360), null, Color.White, 0, new Vector2(menuTex.FrameWidth, menuTex.FrameHeight) * 0.5f, 1, SpriteEffects.None, 0);
            XFont font = XFontManager.GetXFont("StandardFont");
            font.Print(batch, "Control Layout", new Vector2(640, 200), Color.Black, 0, 1.5f);
            // The HUD overlay goes on after the panel and title but before the layout image and
            // the button prompt, so those two sit on top of it.
            batch.Draw(XTextureManager.GetTex2d("Hud"), Vector2.Zero, Color.White);
            menuTex = XTextureManager.GetXTex2d("ControllerLayout");
            batch.Draw(menuTex.Tex, new Vector2(660, 435), null, Color.White, 0, new Vector2(menuTex.FrameWidth, menuTex.FrameHeight) * 0.5f, 1, SpriteEffects.None, 0);
            batch.Draw(XTextureManager.GetTex2d("BButton"), new Vector2(120, 640), null, Color.White, 0, new Vector2(20), 1, SpriteEffects.None, 0);
            // The origin's Y is half the height of a measured "a", which centres the label
            // vertically on y = 640, level with the B icon drawn at the same height.
            XFontManager.GetXFont("StandardFont").Print(batch, "Back", new Vector2(150, 640), Color.Black, 0, new Vector2(0, XFontManager.GetXFont("StandardFont").Measure("a").Y / 2), 0.75f, SpriteEffects.None, 0);
            batch.End();
        }
    }
}
