/*
 * Blocking overlay shown while the active player's controller is unplugged: each input pass checks
 * the connection and the screen removes itself once it returns, and until then it dims the frame
 * and prints a notice.
 */
using Xframework2;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace XNAMinesweeper.GameScreens
{
    class ControllerDisconnected:XGameScreen
    {
        public ControllerDisconnected()
            : base(true)
        { }

        public override void HandleEvents(float dT, XInput input)
        {
            if (input.ControlIsConnected(XInput.ActiveIndex))
            {
                this.ExitScreen();
            }
        }

        public override void Draw(SpriteBatch batch, XPrimitiveBatch primitiveBatch)
        {
            screenManager.FadeBackBufferToBlack(0.75f);
            batch.Begin(SpriteBlendMode.AlphaBlend);
            XFontManager.GetXFont("StandardFont").Print(batch, "Controller disconnected!", new Vector2(640, 360), Color.Black, 0, 1);
            batch.End();
        }
    }
}
