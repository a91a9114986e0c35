using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xframework2;

namespace Xframework2
{
    /// <summary>
    /// Default Menu Entry, what the menu screen uses
    /// </summary>
    public class XTextMenuButton : XMenuEntry
    {
        string text;//Text to display
        XFont font;//Font to use
        Color selectedColor;//Text Color
        Color baseColor;//Color text is after it is no longer selected
        float scale = 1;//scale of button

        /// <summary>
        /// Grows only while the entry is selected and is never reset, so the pulse resumes from the
        /// same phase when the entry is highlighted again.
        /// </summary>
        float lifeTime;

        /// <summary>
        /// XTextMenuButton constructor
        /// </summary>
        /// <param name="font">Font used when displaying</param>
        /// <param name="text">Text to display</param>
        /// <param name="selectedColor">Color after selection</param>
        /// <param name="baseColor">Color after being deselected</param>
        public XTextMenuButton(SpriteFont font, string text, Color selectedColor, Color baseColor)
        {
            this.text = text;
            this.font = new XFont(font);
            this.baseColor = baseColor;
            this.selectedColor = selectedColor;
        }

        /// <summary>
        /// Updates the button
        /// </summary>
        public override void Update(float dT, bool isSelected)
        {
            if (isSelected)
            {
                lifeTime += dT;
                // wave is in [-1, 1], so trans is in [0, 2] and scale is in [1, 1.2]; e.g.
                // lifeTime 628 gives sin(1.57) ≈ 1, trans 2, scale 1.2.
                double wave = Math.Sin(lifeTime/400);
                float trans = 1f + (1f * (float)wave);
                scale = 1f + (trans/10f);
            }
            else
            {
                // Halves the distance to 1 on each update, e.g. 1.2 to 1.1 to 1.05.
                scale = MathHelper.Lerp(scale, 1f, .5f);
            }
            base.Update(dT, isSelected);
        }

        /// <summary>
        /// Draws the button
        /// </summary>
        public override void Draw(SpriteBatch batch, bool isSelected)
        {
            // The single-scale Print overload centers the text on Position, so the pulse grows
            // around the center.
            font.Print(batch, text, Position, (isSelected) ? selectedColor : baseColor, 0f, scale, SpriteEffects.None, 0f);
            base.Draw(batch, isSelected);
        }
    }
}
