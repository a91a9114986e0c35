/*
 * Pairs a loaded Texture2D with an ID and a grid of rows by cols equal frames, so XSprite can
 * address the sheet one frame at a time. The frame size is computed once in the constructor from
 * the texture's dimensions.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Xframework2
{
    public class XTexture2D
    {
        private Texture2D tex;
        private int rows;
        private int cols;
        private string texId;
        private int frameWidth;
        private int frameHeight;

        public Texture2D Tex
        {
            get { return tex; }
        }

        public int Rows
        {
            get { return rows; }
        }

        public int Cols
        {
            get { return cols; }
        }


        public string TexId
        {
            get { return texId; }
        }

        public int FrameWidth
        {
            get { return frameWidth; }
        }

        public int FrameHeight
        {
            get { return frameHeight; }
        }

        public XTexture2D(Texture2D tex, string texId,int rows, int cols)
        {
            this.rows = rows;
            this.cols = cols;
            this.texId = texId;
            this.tex = tex;
            // The division is integer: a 100-pixel-wide sheet with 3 columns gives 33-pixel
            // frames, and the leftover pixel is never drawn. A zero row or column count throws
            // DivideByZeroException.
            this.frameWidth = tex.Width/cols;
            this.frameHeight = tex.Height/rows;
        }
    }
}
