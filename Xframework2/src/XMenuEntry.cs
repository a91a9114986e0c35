using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Xframework2
{
    /// <summary>
    /// Base class for XMenuScreen entries, inherit from this class to create a custom menu entry
    /// </summary>
    public abstract class XMenuEntry//XMenuEntry Class
    {
        /// <summary>
        /// Point the entry is drawn at; XTextMenuButton centers its text on it.
        /// </summary>
        public Vector2 Position;

        /// <summary>
        /// Event that triggers when the menu entry is clicked
        /// </summary>
        public event EventHandler<EventArgs> Selected;
        /// <summary>
        /// Triggers the Selected event, is called when a menu entry is selected
        /// </summary>
        protected internal virtual void OnSelectedEntry()
        {
            // Selected is null while no handler is attached, and invoking it then would throw a
            // NullReferenceException.
            if (Selected != null)
            {
                // EventArgs.Empty is a shared instance, so firing the event allocates no new
                // arguments.
                Selected(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Handles input, called before update method
        /// </summary>
        public virtual void HandleInput(float dT, XInput input) { }

        /// <summary>
        /// Updates object
        /// </summary>
        /// <param name="dT">Delta Time</param>
        /// <param name="isSelected">isSelected flag (decides if entry is highlighted)</param>
        public virtual void Update(float dT, bool isSelected)
        {
        }

        /// <summary>
        /// Draws object
        /// </summary>
        public virtual void Draw(SpriteBatch batch, bool isSelected)
        {

        }
    }
}
