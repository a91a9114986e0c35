using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xframework2;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace XNAMinesweeper.Tests
{
    /// <summary>
    /// Runs Game1 as Program.cs does and plays a script on the game's own thread, one step per
    /// update: an int waits that many updates, a Buttons value is pressed and released on the
    /// virtual controller, an Action runs, and a Func&lt;bool&gt; waits until it holds.
    /// </summary>
    class GameDriver : GameComponent
    {
        private IEnumerator<object> script;
        private Exception failure;
        private Buttons? pressed;
        private Func<bool> until;
        private int wait;
        private int frames;

        public static string StorageRoot;

        [DllImport("libSDL2-2.0.so.0")]
        private static extern bool SDL_SetHint(string name, string value);

        private GameDriver(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// Plays the script on a new Game1 with an empty save device; fullGame sets the trial
        /// stand-in to the full game for this run only.
        /// </summary>
        public static void Run(Func<Game1, IEnumerable<object>> script, bool fullGame = false, string storageRoot = null)
        {
            StorageRoot = storageRoot ?? Path.Combine(Path.GetTempPath(), "xnams-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XNA_STORAGE_ROOT", StorageRoot);
            Guide.IsTrialMode = !fullGame;
            Exception failure;
            // Mesa's GLX crashes when SDL sets it up a second time in one process; EGL does not.
            SDL_SetHint("SDL_VIDEO_X11_FORCE_EGL", "1");
            try
            {
                using (Game1 game = new Game1())
                {
                    GameDriver driver = new GameDriver(game);
                    driver.script = script(game).GetEnumerator();
                    game.Components.Add(driver);
                    game.Run();
                    failure = driver.failure;
                }
            }
            finally
            {
                XStorageDeviceHandler.Stop();
                Guide.IsTrialMode = true;
            }
            if (failure != null)
            {
                ExceptionDispatchInfo.Capture(failure).Throw();
            }
        }

        public override void Update(GameTime gameTime)
        {
            try
            {
                step();
            }
            catch (Exception e)
            {
                failure = e;
                finish();
            }
        }

        /// <summary>
        /// The managers are static, so they are let go here, while the game still runs, for the
        /// next Game1 to set them up again.
        /// </summary>
        private void finish()
        {
            VirtualGamePad.Detach();
            XTextureManager.Deinitialize();
            XFontManager.Deinitialize();
            XAudioEngine.Deinitialize();
            Game.Exit();
        }

        private void step()
        {
            if (!VirtualGamePad.IsAttached)
            {
                VirtualGamePad.Attach();
            }
            if (++frames > 30000)
            {
                throw new TimeoutException("the script did not end");
            }
            if (wait > 0)
            {
                wait--;
                return;
            }
            if (pressed != null)
            {
                VirtualGamePad.Release(pressed.Value);
                pressed = null;
                wait = 2;
                return;
            }
            if (until != null)
            {
                if (!until())
                {
                    return;
                }
                until = null;
            }
            if (!script.MoveNext())
            {
                finish();
                return;
            }

            object next = script.Current;
            if (next is int)
            {
                wait = (int)next;
            }
            else if (next is Buttons)
            {
                pressed = (Buttons)next;
                VirtualGamePad.Hold(pressed.Value);
                wait = 2;
            }
            else if (next is Action)
            {
                ((Action)next)();
            }
            else
            {
                until = (Func<bool>)next;
            }
        }

        public static List<XGameScreen> Screens(Game game)
        {
            foreach (IGameComponent component in game.Components)
            {
                if (component is XScreenManager)
                {
                    return Field<List<XGameScreen>>(component, "screens");
                }
            }
            return null;
        }

        public static XGameScreen Top(Game game)
        {
            List<XGameScreen> screens = Screens(game);
            return screens.Count > 0 ? screens[screens.Count - 1] : null;
        }

        public static Func<bool> TopIs<T>(Game game)
        {
            return () => Top(game) is T;
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }
    }
}
