using Microsoft.Xna.Framework.Graphics;

namespace Xframework2
{
    /// <summary>
    /// Batch for untextured primitives that the screen manager hands to every screen's Draw,
    /// made on the game's graphics device.
    /// </summary>
    public class XPrimitiveBatch
    {
        private GraphicsDevice device;

        public XPrimitiveBatch(GraphicsDevice device)
        {
            this.device = device;
        }
    }
}
