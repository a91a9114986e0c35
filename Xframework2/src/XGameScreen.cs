/*
 * Base class for screens stacked by XScreenManager. When a screen is added, the manager calls
 * SetUpGameScreen and then OnInitialize. Each frame it calls HandleEvents only on the top screen
 * and Update on every screen. It calls Draw only on screens not hidden beneath a non-popup, so a
 * popup leaves the screens below it visible. ExitScreen only sets a flag; the manager drops the
 * screen and calls OnDeinitialize during its next Update.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Xframework2
{
    public abstract class XGameScreen
    {
        protected XScreenManager screenManager;
        protected Microsoft.Xna.Framework.Content.ContentManager content;
        public bool Paused;

        private bool isPopup;
        private bool killMe;
        private float screenLifeTime;

        public bool IsPopup
        {
            get { return isPopup; }
        }

        public bool CanKill
        {
            get { return killMe; }
        }

        protected float ScreenLifeTime
        {
            get { return screenLifeTime; }
        }

        public XGameScreen(bool isPopup)
        {
            this.isPopup = isPopup;
        }

        public void SetUpGameScreen(XScreenManager sm, Microsoft.Xna.Framework.Content.ContentManager content)
        {
            screenManager = sm;
            this.content = content;
        }

        public virtual void Update(float dT)
        {
            // The manager passes dT in milliseconds, so the lifetime accumulates in milliseconds.
            // Overrides must call base or the lifetime stops counting.
            screenLifeTime += dT;
        }

        public abstract void HandleEvents(float dT, XInput input);

        public abstract void Draw(SpriteBatch batch, XPrimitiveBatch primitiveBatch);

        public void ExitScreen()
        {
            // The flag is read through CanKill by the manager after this screen's next Update.
            // OnExitScreen runs right away, while the screen is still in the stack.
            killMe = true;

            OnExitScreen();
        }

        protected virtual void OnExitScreen() { } //called before screen removed.

        public virtual void OnLoseFocus() { }

        public virtual void OnGainFocus() { }

        public virtual void OnInitialize() { }

        public virtual void OnDeinitialize() { }
    }
}
