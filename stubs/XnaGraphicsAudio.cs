// Stands in for XNA 3.1 calls that MonoGame dropped: SpriteBlendMode, SaveStateMode, the
// SpriteBatch.Begin forms that take them, Color.TransparentBlack and SoundEffect.Play with a volume
// or a loop. Each hands on to MonoGame's own call.
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// How a sprite batch blends what it draws with what is already on the screen.
    /// </summary>
    public enum SpriteBlendMode
    {
        None,
        AlphaBlend,
        Additive
    }

    /// <summary>
    /// Whether a sprite batch restores the device state at End; MonoGame always leaves it set.
    /// </summary>
    public enum SaveStateMode
    {
        None,
        SaveState
    }
}

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// The XNA 3.1 forms of SpriteBatch.Begin, Color.TransparentBlack and SoundEffect.Play.
    /// </summary>
    public static class XnaCompatibility
    {
        extension(Color)
        {
            public static Color TransparentBlack
            {
                get { return Color.Transparent; }
            }
        }

        public static void Begin(this SpriteBatch batch, SpriteBlendMode blendMode)
        {
            batch.Begin(blendMode, SpriteSortMode.Deferred, SaveStateMode.None, Matrix.Identity);
        }

        public static void Begin(this SpriteBatch batch, SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode)
        {
            batch.Begin(blendMode, sortMode, stateMode, Matrix.Identity);
        }

        public static void Begin(this SpriteBatch batch, SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode, Matrix transformMatrix)
        {
            batch.Begin(sortMode, toBlendState(blendMode), null, null, null, null, transformMatrix);
        }

        /// <summary>
        /// XNA 3.1 blends straight (not premultiplied) alpha, so the content is built that way too.
        /// </summary>
        static BlendState toBlendState(SpriteBlendMode blendMode)
        {
            switch (blendMode)
            {
                case SpriteBlendMode.AlphaBlend:
                    return BlendState.NonPremultiplied;
                case SpriteBlendMode.Additive:
                    return BlendState.Additive;
                default:
                    return BlendState.Opaque;
            }
        }

        public static bool Play(this SoundEffect effect, float volume)
        {
            return effect.Play(volume, 0f, 0f);
        }

        public static bool Play(this SoundEffect effect, float volume, float pitch, float pan, bool loop)
        {
            if (!loop)
            {
                return effect.Play(volume, pitch, pan);
            }

            SoundEffectInstance instance = effect.CreateInstance();
            instance.Volume = volume;
            instance.Pitch = pitch;
            instance.Pan = pan;
            instance.IsLooped = true;
            instance.Play();
            return true;
        }
    }
}
