/*
 * Shows a logo splash that grows in from nothing while fading in, then tilts, swells and fades
 * out, and finally exits and hands control to the screen given to the constructor. OnInitialize
 * loads the logo texture, Update drives the animation from the sprite's own scale, and
 * OnExitScreen queues the next screen and unloads the texture.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Xframework2;

namespace XNAMinesweeper.GameScreens
{
    class ElteViaSplashScreen : XGameScreen
    {
        XSprite logo;
        XGameScreen screenToMoveTo;

        float scale = 1.0f;

        /// <summary>
        /// Guards Update so the sound effect starts only on the first update call.
        /// </summary>
        bool soundPlayed = false;

        public ElteViaSplashScreen(XGameScreen nextScreen) : base(false) { screenToMoveTo = nextScreen; }

        public override void OnInitialize()
        {
            XTextureManager.AddTexture("Images//elteViaLogo", "quanoRix", 1, 1);
            logo = new XSprite(XTextureManager.GetXTex2d("quanoRix"));
            logo.Position = new Vector2(640, 360);
            logo.Scale = Vector2.Zero;
            logo.ColorTint = new Color((byte)255, (byte)255, (byte)255, (byte)0);
            base.OnInitialize();
        }

        public override void HandleEvents(float dT, XInput input)
        {

        }

        public override void Update(float dT)
        {
            if (!soundPlayed)
            {
                
                XAudioEngine.PlaySoundEffect("quanoRix", 0.2f);
                soundPlayed = true;
            }

            // Each rate below is a fixed fraction per update call and does not use dT, so the
            // animation's length depends on how often Update runs.
            logo.ColorTint = new Color(Vector4.Lerp(logo.ColorTint.ToVector4(), Vector4.One, 0.01f * scale));
            logo.Scale = Vector2.SmoothStep(logo.Scale, new Vector2(1, 1), 0.05f * scale);

            if (logo.Scale.X > 0.5f && logo.Scale.X < 3f)
                logo.Rotation = MathHelper.SmoothStep(logo.Rotation, MathHelper.PiOver4, 0.04f * scale);
            // Past 0.9, this pull toward 4 outweighs the ease back toward 1 above. For example,
            // from 0.9 one call gives 0.9 + 0.08 × 3.1 ≈ 1.15, and scale keeps climbing until it
            // crosses 3.
            if (logo.Scale.X >= 0.9f)
                logo.Scale = Vector2.Lerp(logo.Scale, new Vector2(4, 4), 0.08f * scale);

            if (logo.Scale.X > 0.5f && logo.Scale.X < 3f)
                logo.ColorTint = new Color(Vector4.Lerp(logo.ColorTint.ToVector4(), Vector4.Zero, 0.01f * scale));

            // Scale 3 is the only exit condition, and HandleEvents is empty, so input cannot skip
            // the splash.
            if (logo.Scale.X >= 3)
            {
                scale = 1.0f;
                logo.ColorTint = new Color(Vector4.Lerp(logo.ColorTint.ToVector4(), Vector4.Zero, 0.01f * scale));
                logo.Rotation += 0.0002f * scale;
                this.ExitScreen();
            }

            base.Update(dT);
        }

        public override void Draw(SpriteBatch batch, XPrimitiveBatch primitiveBatch)
        {
            batch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Immediate, SaveStateMode.SaveState);
            logo.Draw(batch);
            batch.End();
        }

        protected override void OnExitScreen()
        {
            this.screenManager.addScreen(screenToMoveTo);
            XTextureManager.DeleteTexture("quanoRix");
            base.OnExitScreen();
        }
    }
}
