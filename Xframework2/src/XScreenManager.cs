/*
 * Keeps a stack of XGameScreen objects, with the last list item on top, and runs it as a drawable
 * game component. Each Update polls input and updates the camera. Only the top screen handles
 * events, and only while the game window is active. Every screen is then updated from top to
 * bottom while the list is rebuilt without killed screens, and the screens to draw are collected
 * down to the first non-popup. Draw clears the back buffer and draws the collected screens bottom
 * first, so upper screens paint over lower ones.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace Xframework2
{
    public class XScreenManager : DrawableGameComponent
    {
        private Game game;
        private XCamera2D gameCamera;

        public XCamera2D GameCamera
        {
            get { return gameCamera; }
        }
        
        List<XGameScreen> screens = new List<XGameScreen>();
        List<XGameScreen> screensToDraw = new List<XGameScreen>();

        private SpriteBatch batch;
        private XPrimitiveBatch primitiveBatch;
        private XInput inputHelper;

        public Color ClearColor = Color.Black;

        private Texture2D tex;

        public XScreenManager(Game game)
            : base(game)
        {
            this.game = game;
            batch = new SpriteBatch(game.GraphicsDevice);
            primitiveBatch = new XPrimitiveBatch(game.GraphicsDevice);
            inputHelper = new XInput();
            // FadeBackBufferToBlack stretches this texture over the viewport. It is loaded through
            // game.Content, which is also the content manager handed to every screen.
            tex = game.Content.Load<Texture2D>("Images/blank");
            game.GraphicsDevice.Clear(Color.Black);
            gameCamera = new XCamera2D(1280, 720);
        }

        bool doesScreenExist(XGameScreen screen)
        {
            return screens.Contains(screen);
        }

        public void addScreen(XGameScreen screen)
        {
            // Adding a screen that is already in the list is ignored, so focus and init callbacks
            // fire only once.
            if (doesScreenExist(screen) == false)
            {
                if (screens.Count > 0)
                {
                    // The old top loses focus before the new screen is pushed. SetUpGameScreen
                    // runs before OnInitialize, so the manager and content are available during
                    // initialization.
                    screens[screens.Count - 1].OnLoseFocus();
                }

                screens.Add(screen);
                screen.SetUpGameScreen(this, game.Content);
                screen.OnInitialize();
                screens[screens.Count - 1].OnGainFocus();
            }
        }

        public override void Update(GameTime gameTime)
        {
            // Elapsed time in ms, whole seconds included.
            float dT = (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            inputHelper.Update(dT);
            gameCamera.Update();
            screensToDraw.Clear(); //clear list containing screens to draw

            //call handle events first
            if (screens.Count > 0 && game.IsActive)
            {
                // When the window is inactive, no screen handles events, but every screen still
                // updates.
                screens[screens.Count - 1].HandleEvents(dT, inputHelper);//only handle the top-most screen
            }

            // The list is copied and cleared because screens may call addScreen during Update,
            // which appends to screens. Survivors are inserted at index 0 below that addition, so
            // a newly added screen ends on top but is neither updated nor drawn until the next
            // frame.
            List<XGameScreen> screensToUpdate = new List<XGameScreen>(screens);
            screens.Clear();

            bool isCoveringScreen = false;

            // Walking from the top down with Insert(0, ...) keeps the surviving screens in their
            // original order.
            for (int i = screensToUpdate.Count - 1; i >= 0; i--)
            {
                XGameScreen screen = screensToUpdate[i];
                screen.Update(dT);
                if (!screen.CanKill)
                {
                    screens.Insert(0, screen);
                    if (!isCoveringScreen)
                    {
                        screensToDraw.Add(screen);
                        // For the stack game, options, popup, the drawn set is popup and then
                        // options; collection stops at the non-popup options screen. Killed
                        // screens never block the screens beneath them.
                        isCoveringScreen = !screen.IsPopup;
                    }
                }
                else
                {
                    // OnDeinitialize runs after the screen's final Update, and the screen is left
                    // out of the rebuilt list.
                    screen.OnDeinitialize();
                }
            }

            // A screen left on top because the one above it was killed gains focus again; a
            // screen added during this update already gained it in addScreen.
            XGameScreen oldTop = screensToUpdate.Count > 0 ? screensToUpdate[screensToUpdate.Count - 1] : null;
            if (oldTop != null && oldTop.CanKill && screens.Count > 0 && screensToUpdate.Contains(screens[screens.Count - 1]))
            {
                screens[screens.Count - 1].OnGainFocus();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            //clear the screen
            if (ClearColor != Color.TransparentBlack)
            {
                // Setting ClearColor to TransparentBlack skips the clear and leaves the previous
                // frame's pixels in place.
                game.GraphicsDevice.Clear(ClearColor);
            }

            // screensToDraw was collected top first, so iterating backwards draws the lowest
            // visible screen first.
            for (int i = screensToDraw.Count - 1; i >= 0; i--)
            {
                screensToDraw[i].Draw(batch, primitiveBatch);
            }
        }

        public void QuitGame()
        {
            game.Exit();
        }

        /// <summary>
        /// The alpha uses XNA's float color scale: 0 leaves the frame unchanged and 1 paints it
        /// solid black. It uses the manager's own SpriteBatch, so it must not be called while that
        /// batch is already between Begin and End.
        /// </summary>
        public void FadeBackBufferToBlack(float alpha)
        {
            Viewport vp = game.GraphicsDevice.Viewport;

            batch.Begin();

            batch.Draw(tex, new Rectangle(0, 0, vp.Width, vp.Height),
                           new Color(0, 0, 0, alpha));

            batch.End();
        }
    }
}
