/*
 * Title screen that waits for any player to claim control, then hands off to the main menu. On
 * that press it records the active player, swaps screens, prompts sign-in if that player has no
 * profile and starts the storage-device handler; Draw fades the screen in from black using its
 * lifetime.
 */
using System;
using Xframework2;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;

namespace XNAMinesweeper.GameScreens
{
    class SplashScreen : XGameScreen
    {
        public SplashScreen()
            : base(false)
        { }

        public override void OnInitialize()
        {
            base.OnInitialize();
        }

        public override void HandleEvents(float dT, XInput input)
        {
            if (input.DetectAndSetActivePlayer())
            {
                XAudioEngine.PlaySoundEffect("MenuAdvance");
                ExitScreen();
                screenManager.addScreen(new MainMenu());
                // Read only after DetectAndSetActivePlayer has chosen the index, so the lookup
                // targets the player who pressed.
                SignedInGamer gamer = SignedInGamer.SignedInGamers[XInput.ActiveIndex];
                if (gamer == null)
                {
                    Guide.ShowSignIn(1, false);
                }
                XStorageDeviceHandler.Start();
            }
        }

        /// <summary>
        /// Matches the AsyncCallback signature and performs the same swap to the main menu as the
        /// press handler.
        /// </summary>
        public void StorageSelected(IAsyncResult result)
        {
            ExitScreen();
            screenManager.addScreen(new MainMenu());
        }

        public override void Draw(SpriteBatch batch, XPrimitiveBatch primitiveBatch)
        {
            batch.Begin(SpriteBlendMode.AlphaBlend);
            batch.Draw(XTextureManager.GetTex2d("Background"), Vector2.Zero, Color.White);
            XTexture2D menuTex = XTextureManager.GetXTex2d("MenuBG");
            batch.Draw(menuTex.Tex, new Vector2(640, 360), null, Color.White, 0, new Vector2(menuTex.FrameWidth, menuTex.FrameHeight) * 0.5f, 1, SpriteEffects.None, 0);
            XFontManager.GetXFont("StandardFont").Print(batch, "Press A to continue...", new Vector2(640, 360), Color.Black);
            batch.Draw(XTextureManager.GetTex2d("Hud"), Vector2.Zero, Color.White);
            XFont font = XFontManager.GetXFont("StandardFont");
            font.Print(batch, "Don't fear the sweeper!", new Vector2(640, 200), Color.Black, 0, 1);
            batch.End();
            // Called after End so the fade covers everything drawn above; the amount is 1 at
            // lifetime 0, 0.5 at 1000 and 0 at 2000, and negative beyond that.
            screenManager.FadeBackBufferToBlack(1 - ScreenLifeTime / 2000f);
        }
    }
}
