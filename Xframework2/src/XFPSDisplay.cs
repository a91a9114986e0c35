using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Xframework2
{
    public class XFPSDisplay : DrawableGameComponent
    {
        public Vector2 Position;
        public Color Color;
        int accuracy;
        float[] drawValues;
        float[] updateValues;
        SpriteFont font;

        SpriteBatch batch;

        public XFPSDisplay(Vector2 position, Color color, int accuracy, SpriteFont font, Game game)
            : base(game)
        {
            // The window length is clamped to 1..50, so 0 becomes 1 and 80 becomes 50. Clamp
            // returns a float, which is why the result is cast back to int.
            this.accuracy = (int)MathHelper.Clamp(accuracy, 1, 50);
            Position = position;
            Color = color;
            this.font = font;
            batch = new SpriteBatch(game.GraphicsDevice);
            drawValues = new float[this.accuracy];
            updateValues = new float[this.accuracy];

            for (int i = 0; i < this.accuracy; i++)
            {
                drawValues[i] = 0;
                updateValues[i] = 0;
            }
        }

        public override void Update(GameTime gameTime)
        {
            for (int i = 0; i < accuracy - 1; i++)
            {
                updateValues[i] = updateValues[i + 1];
            }

            // A frame of 16.67 ms records about 60. With float division, an elapsed time of zero
            // records positive infinity.
            updateValues[accuracy - 1] = 1000.0f / (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            for (int i = 0; i < accuracy - 1; i++)
            {
                drawValues[i] = drawValues[i + 1];
            }

            drawValues[accuracy - 1] = 1000f / (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            float updateFps = 0;
            float drawFps = 0;

            for (int i = 0; i < accuracy; i++)
            {
                updateFps += updateValues[i];
                drawFps += drawValues[i];
            }

            // The sum is always divided by the full window, including the zero slots during
            // warm-up. With accuracy 10 and one sample of 60, the result is 6.
            updateFps /= accuracy;
            drawFps /= accuracy;

            batch.Begin(SpriteBlendMode.AlphaBlend);
            batch.DrawString(font, "Update FPS: " + updateFps.ToString(), Position, Color);
            batch.DrawString(font, "Draw FPS: " + drawFps.ToString(), Position + new Vector2(0, 20), Color);
            batch.End();

            base.Draw(gameTime);
        }
    }
}
