/*
 * Draws one frame of a sprite sheet held in an XTexture2D. CurrentCol and CurrentRow pick the
 * frame, and the frame is drawn rotated and scaled around its own center, so Position marks where
 * that center lands. SetImage resets the frame to 0,0 and recomputes the center and size. Size
 * equals the frame size times Scale and is refreshed whenever Scale is assigned. The parameterless
 * constructor leaves tex null, so SetImage must run before Draw or before assigning Scale.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Xframework2
{
    public class XSprite
    {

        public XTexture2D tex;
        Vector2 center;
        public Vector2 Position;
        public int CurrentCol;
        public int CurrentRow;
        public bool Visible;
        public Color ColorTint;
        public SpriteEffects Effect;

        /// <summary>
        /// The initializer gives the parameterless constructor a scale of one without going through
        /// the setter, which would need a texture.
        /// </summary>
        private Vector2 scale=Vector2.One;
        private Vector2 size;
        private float rotation;

        public Vector2 Scale
        {
            get { return scale; }
            set { scale = value; updateSize(); }
        }

        public Vector2 Size
        {
            get { return size; }
        }

        public float Rotation
        {
            get { return rotation; }
            set
            {
                rotation = value;
                // Only one full turn is wrapped. 7 becomes about 0.717 and -1 becomes about 5.283,
                // but anything above 4π stays above 2π, and exactly 2π is kept.
                if (rotation > MathHelper.TwoPi)
                {
                    rotation = rotation - MathHelper.TwoPi;
                }
                else if (rotation < 0)
                {
                    rotation = rotation + MathHelper.TwoPi;
                }
            }
        }

        public XSprite(XTexture2D tex)
        {
            Position = Vector2.Zero;
            SetImage(tex);
            Visible = true;
            Effect = SpriteEffects.None;
            // This is assigned after SetImage so that the setter recomputes Size from the new
            // frame dimensions.
            Scale = Vector2.One;
            ColorTint = Color.White;
        }

        public XSprite()
        {
            Position = Vector2.Zero;
            Visible = true;
            Effect = SpriteEffects.None;
            ColorTint = Color.White;
        }

        public void SetImage(XTexture2D tex)
        {
            this.tex = tex;
            CurrentCol = 0;
            CurrentRow = 0;
            // The center is in unscaled frame pixels, because SpriteBatch applies the origin
            // before scaling. A 64 by 32 frame gives (32, 16).
            center = new Vector2(tex.FrameWidth / 2f, tex.FrameHeight / 2f);
            updateSize();
        }

        void updateSize()
        {
            size = new Vector2(tex.FrameWidth, tex.FrameHeight) * Scale;
        }

        ~XSprite()
        {
        }

        private void SetTexture(XTexture2D tex)
        {
            this.tex = tex;
            updateSize();
        }

        public void Draw(SpriteBatch batch)
        {
            // With 32 by 32 frames, column 2 and row 1 select the rectangle (64, 32, 32, 32). The
            // column and row are not checked against Cols and Rows.
            Rectangle source = new Rectangle((tex.FrameWidth * CurrentCol), (tex.FrameHeight * CurrentRow), tex.FrameWidth, tex.FrameHeight);
            // The layer depth is fixed at 1.0, so draw order within a batch decides overlap unless
            // the batch sorts by depth.
            batch.Draw(tex.Tex, Position, source, ColorTint, Rotation, center, Scale, Effect, 1.0f);
        }
    }
}
