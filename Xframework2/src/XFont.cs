using System;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Xframework2
{
    /// <summary>
    /// Xframework2 font class, wrapper for SpriteFont class, always use reference to SpriteFont created at start of program, don't load from content pipe for each new instance (unless you have to) (no need for this class, can use to zero effect, except shorter method calls.
    /// </summary>
    public class XFont
    {
        /// <summary>
        /// The same SpriteFont may be shared, so the setters below change it for every holder of
        /// that SpriteFont, not only for this XFont.
        /// </summary>
        SpriteFont font;

        /// <summary>
        /// Horizontal Font Spacing
        /// </summary>
        public float Spacing { get { return font.Spacing; } set { font.Spacing = value; } }
        /// <summary>
        /// Line Spacing, space from line-to-line
        /// </summary>
        public int LineSpace { get { return font.LineSpacing; } set { font.LineSpacing = value; } }
        /// <summary>
        /// When null, text containing a character the font lacks makes MeasureString and DrawString
        /// throw ArgumentException.
        /// </summary>
        public char? DefaultCharacter { get { return font.DefaultCharacter; } set { font.DefaultCharacter = value; } }

        public ReadOnlyCollection<char> Characters { get { return font.Characters; } }


        /// <summary>
        /// font is not checked; a null font fails only when it is first used.
        /// </summary>
        public XFont(SpriteFont font)
        {
            this.font = font;
        }


        /// <summary>
        /// Print Text to the screen
        /// </summary>
        /// <param name="text">String to print</param>
        /// <param name="pos">Font X & Y on screen</param>
        /// <param name="color">Font Color</param>
        /// <param name="rotation">Rotation of text (in radians)</param>
        /// <param name="offset">Offset from normal position (normal point is 0, 0)</param>
        /// <param name="scale">Scale of text</param>
        /// <param name="effect">Effect of text (None, FlipHorizontally, flipVertically)</param>
        public void Print(SpriteBatch batch, string text, Vector2 pos, Color color, float rotation, Vector2 offset, float scale, SpriteEffects effect, float layerDepth)
        {
            // offset is the origin in the text's own space: it is placed at pos, and rotation and
            // scale pivot around it.
            batch.DrawString(font, text, pos, color, rotation, offset, scale, effect, layerDepth);
        }
        /// <summary>
        /// Print text to the screen using a single scale for both dimensions.
        /// </summary>
        /// <param name="text">String to print</param>
        /// <param name="pos">Font X & Y on screen</param>
        /// <param name="color">Font Color</param>
        /// <param name="rotation">Rotation of text (in radians)</param>
        /// <param name="scale">Scale of text in all dimensions</param>
        /// <param name="effect">Effect of text (None, FlipHorizontally, flipVertically)</param>
        public void Print(SpriteBatch batch, string text, Vector2 pos, Color color, float rotation, float scale, SpriteEffects effect, float layerDepth)
        {
            // The origin is half the measured size, so the text is centered on pos. For text
            // measuring 120x30 the origin is (60, 15); at pos (400, 300) it spans x 340..460 at
            // scale 1 and 280..520 at scale 2.
            batch.DrawString(font, text, pos, color, rotation, font.MeasureString(text) * .5f, scale, effect, layerDepth);
        }
        /// <summary>
        /// Print text centered on pos with a single scale, effect none and depth 0.
        /// </summary>
        public void Print(SpriteBatch batch, string text, Vector2 pos, Color color, float rotation, float scale)
        {
            Print(batch, text, pos, color, rotation, scale, SpriteEffects.None, 0f);
        }
        /// <summary>
        /// Print text around offset with a single scale, effect none and depth 0.
        /// </summary>
        public void Print(SpriteBatch batch, string text, Vector2 pos, Color color, float rotation, Vector2 offset, float scale)
        {
            Print(batch, text, pos, color, rotation, offset, scale, SpriteEffects.None, 0f);
        }
        /// <summary>
        /// Print Text to the screen, use different x and y scales
        /// </summary>
        /// <param name="text">String to print</param>
        /// <param name="pos">Font X & Y on screen</param>
        /// <param name="color">Font Color</param>
        /// <param name="rotation">Rotation of text (in radians)</param>
        /// <param name="offset">Offset from normal position (normal point is 0, 0)</param>
        /// <param name="scale">Scale of text (x and y are separated in a Vector2 so they can be adjusted) </param>
        /// <param name="effect">Effect of text (None, FlipHorizontally, flipVertically)</param>
        /// <param name="layerDepth">Sorting depth of the text</param>
        public void Print(SpriteBatch batch, string text, Vector2 pos, Color color, float rotation, Vector2 offset, Vector2 scale, SpriteEffects effect, float layerDepth)
        {
            // Scales x and y separately around offset.
            batch.DrawString(font, text, pos, color, rotation, offset, scale, effect, layerDepth);
        }
        /// <summary>
        /// Simple drawing method that draws font centered on pos with rotation 0, scale 1, effect none
        /// </summary>
        /// <param name="batch">SpriteBatch to draw on</param>
        /// <param name="text">String to print</param>
        /// <param name="pos">Font X & Y on screen</param>
        /// <param name="color">Font Color</param>
        public void Print(SpriteBatch batch, string text, Vector2 pos, Color color)
        {
            // Same centering as above, with rotation 0 and scale 1.
            batch.DrawString(font, text, pos, color, 0f, font.MeasureString(text) * .5f, 1f, SpriteEffects.None, 0f);
        }

        public Vector2 Measure(string s)
        {
            return font.MeasureString(s);
        }
        /// <summary>
        /// Uses the current culture's ToString, so the size matches only text formatted the same
        /// way.
        /// </summary>
        public Vector2 Measure(int i)
        {
            return font.MeasureString(i.ToString());
        }
        /// <summary>
        /// Current-culture formatting may write 1.5 as "1,5", which can give a different width.
        /// </summary>
        public Vector2 Measure(float f)
        {
            return font.MeasureString(f.ToString());
        }
    }
}
