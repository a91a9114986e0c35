using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;
using XNAMinesweeper.GameScreens;
using Xunit;
using static XNAMinesweeper.Tests.GameDriver;

namespace XNAMinesweeper.Tests
{
    /// <summary>
    /// One test a job, each driving Game1 with the virtual controller as a player would.
    /// </summary>
    public class JobTests
    {
        static IEnumerable<object> toMainMenu(Game1 game)
        {
            yield return TopIs<SplashScreen>(game);
            yield return Buttons.A;
            yield return TopIs<MainMenu>(game);
        }

        [Fact]
        public void StartShowsTheLogoThenPressAToContinue()
        {
            Run(game => script(game));

            IEnumerable<object> script(Game1 game)
            {
                Assert.IsType<ElteViaSplashScreen>(Top(game));
                yield return TopIs<SplashScreen>(game);
            }
        }

        [Fact]
        public void PressingAOnTheSplashOpensTheMainMenuAndChoosesTheSaveDevice()
        {
            Run(game => script(game));

            IEnumerable<object> script(Game1 game)
            {
                foreach (object step in toMainMenu(game)) yield return step;
                yield return 2;
                Assert.NotNull(Xframework2.XStorageDeviceHandler.Device);
            }
        }
    }
}
