/*
 * Menu entry that draws its text in the standard font, at half alpha when IsActive is false. While
 * selected it pops to 1.4× size with a mine icon on each side, and otherwise it eases back to
 * normal size.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xframework2;

namespace XNAMinesweeper
{   
    class MenuChoice : XMenuEntry
    {
        private string text;
        private float scale = 1.0f;

        public bool IsActive = true;

        public MenuChoice(string text)
        {
            this.text = text;
        }

        public override void Update(float dT, bool isSelected)
        {
            // Easing runs before the selected check, so a selected entry stays pinned at 1.4.
            // After deselection it closes 3% of the gap per call, for example 1.4 → 1.4 + 0.03 ×
            // (1 − 1.4) = 1.388.
            scale = MathHelper.Lerp(scale, 1.0f, 0.03f);

            if (isSelected)
                scale = 1.4f;
        }

        public override void Draw(SpriteBatch batch, bool isSelected)
        {
            XFontManager.GetXFont("StandardFont").Print(batch, text, this.Position, (IsActive) ? Color.Black : new Color(Color.Black, 0.5f) , 0, scale);

            if (isSelected)
            {
                // Scaling the measured width keeps each icon 40 pixels beyond half the text width
                // from Position, so the icons follow the pop.
                Vector2 size = XFontManager.GetXFont("StandardFont").Measure(text) * scale;
                var tex = XTextureManager.GetXTex2d("Mine");
                batch.Draw(tex.Tex, new Vector2(this.Position.X - (size.X * 0.5f) - 40, this.Position.Y), null, Color.White, 0, new Vector2(tex.FrameWidth * 0.5f, tex.FrameHeight * 0.5f), 1, SpriteEffects.None, 0);
                batch.Draw(tex.Tex, new Vector2(this.Position.X + (size.X * 0.5f) + 40, this.Position.Y), null, Color.White, 0, new Vector2(tex.FrameWidth * 0.5f, tex.FrameHeight * 0.5f), 1, SpriteEffects.None, 0);
            }
               
        }
    }
}
