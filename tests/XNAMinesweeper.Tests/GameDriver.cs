using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xframework2;
using Xunit;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace XNAMinesweeper.Tests
{
    /// <summary>
    /// Runs Game1 as Program.cs does and plays a script on the game's own thread, one step per
    /// frame: an int waits that many frames, a Buttons value is pressed and released on the
    /// virtual controller, an Action runs, and a Func&lt;bool&gt; waits until it holds. A frame
    /// ends with a draw: a slow game updates several times in one, and reads the controller only
    /// once.
    /// </summary>
    class GameDriver : DrawableGameComponent
    {
        private Stack<IEnumerator<object>> script = new Stack<IEnumerator<object>>();
        private Exception failure;
        private Buttons? pressed;
        private Func<bool> until;
        private int wait;
        private int frames;
        private bool ended;
        private bool drawn;

        public static string StorageRoot;

        private const string childVariable = "XNAMINESWEEPER_TEST_GAME";

        private GameDriver(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// Plays the script on a new Game1 with an empty save device; fullGame sets the trial
        /// stand-in to the full game for this run only. Returns false when the game quit before the
        /// script ended. Mesa's GL does not outlive a game in one process, so each game runs in a
        /// process of its own: the test method runs again there, as Main below does.
        /// </summary>
        public static bool Run(Func<Game1, IEnumerable<object>> script, bool fullGame = false, string storageRoot = null)
        {
            if (Environment.GetEnvironmentVariable(childVariable) == null)
            {
                return runChild(new StackTrace().GetFrames().Select(f => f.GetMethod()).First(m => m.IsDefined(typeof(FactAttribute), false)));
            }

            StorageRoot = storageRoot ?? Path.Combine(Path.GetTempPath(), "xnams-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XNA_STORAGE_ROOT", StorageRoot);
            Guide.IsTrialMode = !fullGame;
            using (Game1 game = new Game1())
            {
                GameDriver driver = new GameDriver(game);
                driver.script.Push(script(game).GetEnumerator());
                game.Components.Add(driver);
                game.Run();
                if (driver.failure != null)
                {
                    ExceptionDispatchInfo.Capture(driver.failure).Throw();
                }
                Console.WriteLine("ended: " + driver.ended);
                return driver.ended;
            }
        }

        private static bool runChild(MethodBase test)
        {
            ProcessStartInfo start = new ProcessStartInfo(Environment.ProcessPath);
            start.ArgumentList.Add(typeof(GameDriver).Assembly.Location);
            start.ArgumentList.Add(test.DeclaringType.FullName);
            start.ArgumentList.Add(test.Name);
            start.Environment[childVariable] = "1";
            start.RedirectStandardOutput = true;
            start.RedirectStandardError = true;
            using (Process child = Process.Start(start))
            {
                Task<string> error = child.StandardError.ReadToEndAsync();
                Task<string> output = child.StandardOutput.ReadToEndAsync();
                // A game that hangs is killed, so its test fails instead of waiting forever.
                if (!child.WaitForExit(300000))
                {
                    child.Kill(true);
                    child.WaitForExit();
                }
                Assert.True(child.ExitCode == 0, output.Result + error.Result);
                return output.Result.Contains("ended: True");
            }
        }

        /// <summary>
        /// Runs one test method in this process: the type's and the method's names are the
        /// arguments.
        /// </summary>
        public static int Main(string[] args)
        {
            int code = 0;
            try
            {
                object test = Activator.CreateInstance(Type.GetType(args[0]));
                test.GetType().GetMethod(args[1]).Invoke(test, null);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
                code = 1;
            }
            // Threads of the game's own may still run; the process ends here all the same.
            Environment.Exit(code);
            return code;
        }

        public override void Draw(GameTime gameTime)
        {
            drawn = true;
        }

        public override void Update(GameTime gameTime)
        {
            if (!drawn)
            {
                return;
            }
            drawn = false;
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

        private void finish()
        {
            VirtualGamePad.Detach();
            Game.Exit();
        }

        private void step()
        {
            if (frames == 0)
            {
                VirtualGamePad.Attach();
            }
            if (++frames > 5000)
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
            while (!script.Peek().MoveNext())
            {
                script.Pop();
                if (script.Count == 0)
                {
                    ended = true;
                    finish();
                    return;
                }
            }

            object next = script.Peek().Current;
            if (next is IEnumerable<object>)
            {
                script.Push(((IEnumerable<object>)next).GetEnumerator());
                step();
            }
            else if (next is int)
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

        /// <summary>
        /// Reads a field of the owner's class or of one of its bases.
        /// </summary>
        public static T Field<T>(object owner, string name)
        {
            for (Type type = owner.GetType(); ; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null)
                {
                    return (T)field.GetValue(owner);
                }
            }
        }
    }
}
