/*
 * Scripted play-throughs of Game1: each test's local iterator yields steps that GameDriver.Run
 * plays one per drawn frame, in a child process with a fresh save folder under StorageRoot. The
 * static helpers build nested scripts that reach the main menu, choose a menu entry, start an Easy
 * board or lose a game. They read the game's private state by reflection through GameDriver's
 * Field, Screens and Top. Code between two yields runs when the driver next advances the script,
 * so a check after a yielded button sees the state after the hold, two frames, the release and two
 * more frames.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xframework2;
using XNAMinesweeper.GameScreens;
using Xunit;
using static XNAMinesweeper.Tests.GameDriver;

namespace XNAMinesweeper.Tests
{
    /// <summary>
    /// One test for each thing a player does, each driving Game1 with the virtual controller as a
    /// player would.
    /// </summary>
    public class GameplayTests
    {
        /// <summary>
        /// A nested script: the driver pushes it, plays it to its end and then resumes the caller.
        /// Each TopIs yield holds the script until that screen type is last in the screen list,
        /// first checked on the frame after it is yielded.
        /// </summary>
        internal static IEnumerable<object> ToMainMenu(Game1 game)
        {
            yield return TopIs<SplashScreen>(game);
            yield return Buttons.A;
            yield return TopIs<MainMenu>(game);
        }

        /// <summary>
        /// Moves down a menu from its first entry and presses A.
        /// </summary>
        internal static IEnumerable<object> Choose(int entry)
        {
            // With entry 0 no move is made, so Choose(0) is a bare A. The downs count from
            // wherever the cursor stands, so after one earlier DPadDown, Choose(2) ends on entry
            // 3.
            for (int i = 0; i < entry; i++)
            {
                yield return Buttons.DPadDown;
            }
            yield return Buttons.A;
        }

        /// <summary>
        /// Entry 0 of the main menu opens the difficulty menu, whose entry 0 is the board that the
        /// play test expects to be 10 by 10 with 9 mines.
        /// </summary>
        static IEnumerable<object> startEasy(Game1 game)
        {
            yield return ToMainMenu(game);
            yield return Choose(0);
            yield return TopIs<GameDifficultyMenu>(game);
            yield return Choose(0);
            yield return TopIs<MainGameScreen>(game);
        }

        internal static MinesweeperBoard Board(Game1 game)
        {
            // Takes the first MainGameScreen anywhere in the list, not only on top, so it still
            // finds the board under a pause or game over screen; First throws when none is open.
            return Field<MinesweeperBoard>(Screens(game).OfType<MainGameScreen>().First(), "board");
        }

        internal static Cell[,] Cells(MinesweeperBoard board)
        {
            // Returns the board's own array, so cells read from it later show the live state.
            return Field<Cell[,]>(board, "cells");
        }

        /// <summary>
        /// Puts the cursor on the first cell that matches, as the game's own moves would.
        /// </summary>
        internal static Cell PointAt(MinesweeperBoard board, Func<Cell, bool> match)
        {
            Cell[,] cells = Cells(board);
            // y is the outer loop and x the inner, so the first match has the lowest y, then the
            // lowest x. No button is pressed: the cursor is set in this step, before the next
            // yielded button acts on it.
            for (int y = 0; y < board.Height; y++)
            {
                for (int x = 0; x < board.Width; x++)
                {
                    if (match(cells[x, y]))
                    {
                        board.CursorXPos = x;
                        board.CursorYPos = y;
                        return cells[x, y];
                    }
                }
            }
            // When nothing matches the cursor stays put; the win loop in the game over test stops
            // on this null.
            return null;
        }

        static string snapshot(MinesweeperBoard board)
        {
            // One token per cell, its state name plus "*" on a mine, such as "Hidden*" or
            // "Revealed"; two snapshots match only when every cell has the same state and mine
            // flag at the same place.
            return string.Join(",", Cells(board).Cast<Cell>().Select(c => c.CellState + (c.IsMine ? "*" : "")));
        }

        static IEnumerable<object> loseAfterFirstReveal(Game1 game)
        {
            // The first hidden cell is revealed and 20 frames pass before any mine is looked up;
            // only then is a mine revealed, and the script waits for GameOverScreen.
            PointAt(Board(game), c => c.CellState == CellState.Hidden);
            yield return Buttons.A;
            yield return 20;
            PointAt(Board(game), c => c.IsMine);
            yield return Buttons.A;
            yield return TopIs<GameOverScreen>(game);
        }

        [Fact]
        public void StartShowsTheLogoThenPressAToContinue()
        {
            Run(script);

            IEnumerable<object> script(Game1 game)
            {
                // This check runs on the driver's first step, so ElteViaSplashScreen must already
                // be on top then; the script then waits for SplashScreen to replace it.
                Assert.IsType<ElteViaSplashScreen>(Top(game));
                yield return TopIs<SplashScreen>(game);
            }
        }

        [Fact]
        public void PressingAOnTheSplashOpensTheMainMenuAndChoosesTheSaveDevice()
        {
            Run(script);

            IEnumerable<object> script(Game1 game)
            {
                yield return ToMainMenu(game);
                // Two frames after the main menu shows, a storage device must be chosen and the
                // active index must be player one, the index the virtual pad is read as.
                yield return 2;
                Assert.NotNull(XStorageDeviceHandler.Device);
                Assert.Equal(PlayerIndex.One, XInput.ActiveIndex);
            }
        }

        [Fact]
        public void MainMenuWrapsBothWaysAndBGoesBackToTheSplash()
        {
            Run(script);

            IEnumerable<object> script(Game1 game)
            {
                yield return ToMainMenu(game);
                // Up from entry 0 wraps to the last entry, 6, matching the seven entries the
                // purchase test counts; down from there wraps back to 0.
                yield return Buttons.DPadUp;
                Assert.Equal(6, Field<int>(Top(game), "selectedEntry"));
                yield return Buttons.DPadDown;
                Assert.Equal(0, Field<int>(Top(game), "selectedEntry"));
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
                // The music is stopped before leaving, so Playing once the main menu is back shows
                // that returning to it started the music again.
                yield return (Action)MediaPlayer.Stop;
                yield return Buttons.B;
                yield return TopIs<SplashScreen>(game);
                yield return Buttons.A;
                yield return TopIs<MainMenu>(game);
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
            }
        }

        [Fact]
        public void ChoosingAGameStartsBoardsAndKeepsFullGameBoardsBehindTheTrial()
        {
            Run(script);

            IEnumerable<object> script(Game1 game)
            {
                yield return ToMainMenu(game);
                yield return Choose(0);
                yield return TopIs<GameDifficultyMenu>(game);
                yield return Buttons.DPadDown;
                // After the first DPadDown the cursor is on entry 1; each turn moves to entry 2, 3
                // and then 4 and presses A, and in the trial the difficulty menu must still be on
                // top five frames later.
                for (int entry = 2; entry <= 4; entry++)
                {
                    yield return Buttons.DPadDown;
                    yield return Buttons.A;
                    yield return 5;
                    Assert.IsType<GameDifficultyMenu>(Top(game));
                }
                // Two more downs reach entry 6, which must lead back to the main menu.
                yield return Buttons.DPadDown;
                yield return Buttons.DPadDown;
                yield return Buttons.A;
                yield return TopIs<MainMenu>(game);
                yield return Choose(0);
                yield return TopIs<GameDifficultyMenu>(game);
                // Entry 1 must give a 16 by 16 board with 40 mines, and the trial allows it.
                yield return Choose(1);
                yield return TopIs<MainGameScreen>(game);
                MinesweeperBoard board = Board(game);
                Assert.Equal(new[] { 16, 16, 40 }, new[] { board.Width, board.Height, board.NoOfMines });
            }
        }

        [Fact]
        public void PlayingABoardMovesRevealsFlagsMarksBombsAndZooms()
        {
            Run(script);

            IEnumerable<object> script(Game1 game)
            {
                yield return startEasy(game);
                MainGameScreen screen = (MainGameScreen)Top(game);
                MinesweeperBoard board = Board(game);
                Assert.Equal(new[] { 10, 10, 9 }, new[] { board.Width, board.Height, board.NoOfMines });
                // The first A lands on [5, 5], so the cursor starts there; the DPadRight below
                // moving x to 6 bears this out.
                Cell first = Cells(board)[5, 5];
                yield return Buttons.A;
                yield return 60;
                Assert.Equal(CellState.Revealed, first.CellState);
                Assert.False(first.IsMine);
                Assert.True(screen.GetGameStats().Time > 0);

                yield return Buttons.DPadRight;
                Assert.Equal(6, board.CursorXPos);
                // Held for 20 frames from x 6, DPadLeft must end between 1 and 4, so a held
                // direction repeats, moving two to five cells, but not on every frame.
                yield return (Action)(() => VirtualGamePad.Hold(Buttons.DPadLeft));
                yield return 20;
                yield return (Action)(() => VirtualGamePad.Release(Buttons.DPadLeft));
                yield return 2;
                Assert.InRange(board.CursorXPos, 1, 4);
                // Three frames on the right stick must take the cursor from row 5 to row 2 or
                // less.
                yield return (Action)(() => VirtualGamePad.Hold(Buttons.RightThumbstickUp));
                yield return 3;
                yield return (Action)(() => VirtualGamePad.Release(Buttons.RightThumbstickUp));
                yield return 2;
                Assert.True(board.CursorYPos <= 2);

                // Each PointAt picks the first Hidden cell; once flagged that cell is no longer
                // Hidden, so the question mark goes on another one. Flags left drop from the 9
                // mines to 8.
                Cell flagged = PointAt(board, c => c.CellState == CellState.Hidden);
                yield return Buttons.B;
                Assert.Equal(CellState.Flagged, flagged.CellState);
                Assert.Equal(8, screen.GetGameStats().FlagsLeft);
                Cell marked = PointAt(board, c => c.CellState == CellState.Hidden);
                yield return Buttons.Y;
                Assert.Equal(CellState.QuestionMarked, marked.CellState);

                // The left trigger stays down through the whole A press, and the board must then
                // report its bomb used.
                yield return (Action)(() => VirtualGamePad.Hold(Buttons.LeftTrigger));
                yield return 3;
                yield return Buttons.A;
                yield return (Action)(() => VirtualGamePad.Release(Buttons.LeftTrigger));
                yield return 2;
                Assert.True(board.UsedBomb);

                // The camera zoom must be 2 while the right trigger is held and 1 again two frames
                // after release.
                yield return (Action)(() => VirtualGamePad.Hold(Buttons.RightTrigger));
                yield return 3;
                Assert.Equal(2f, Field<XScreenManager>(screen, "screenManager").GameCamera.Zoom);
                yield return (Action)(() => VirtualGamePad.Release(Buttons.RightTrigger));
                yield return 2;
                Assert.Equal(1f, Field<XScreenManager>(screen, "screenManager").GameCamera.Zoom);
            }
        }

        [Fact]
        public void GameOverPlaysAgainOrExitsAndAWonFullGameRecordsItsTime()
        {
            Run(script, fullGame: true);

            IEnumerable<object> script(Game1 game)
            {
                yield return startEasy(game);
                MinesweeperBoard board = Board(game);
                yield return Buttons.A;
                yield return 10;
                // One B per turn on the first mine not yet flagged; PointAt reruns each turn, so
                // the loop ends once every mine is flagged, and the game must then show a won
                // GameOverScreen.
                while (PointAt(board, c => c.IsMine && c.CellState != CellState.Flagged) != null)
                {
                    yield return Buttons.B;
                }
                yield return TopIs<GameOverScreen>(game);
                Assert.True(Field<GameStats>(Top(game), "stats").Won);
                // Nobody signs in here, and the first line of the Easy times file must be this
                // name.
                Assert.Equal("An anonymous ninja!", File.ReadLines(Path.Combine(StorageRoot, "XNAMinesweeper", "Easy")).First());

                // Entry 0 on the game over screen plays again, and the board's snapshot must
                // change from the won one.
                string layout = snapshot(board);
                yield return Choose(0);
                yield return TopIs<MainGameScreen>(game);
                Assert.NotEqual(layout, snapshot(board));

                yield return loseAfterFirstReveal(game);
                // Ninety frames after losing, every mine on the board must read Detonated; then
                // entry 2 leaves for the main menu and no game screen may remain.
                yield return 90;
                Assert.All(Cells(board).Cast<Cell>().Where(c => c.IsMine), c => Assert.True(c.Detonated));
                yield return Choose(2);
                yield return TopIs<MainMenu>(game);
                Assert.Empty(Screens(game).OfType<MainGameScreen>());
            }
        }

        [Fact]
        public void ReplayPlaysTheSameLayoutAndMovesAndAHurriesIt()
        {
            Run(script);

            IEnumerable<object> script(Game1 game)
            {
                yield return startEasy(game);
                MainGameScreen screen = (MainGameScreen)Top(game);
                MinesweeperBoard board = Board(game);
                // The cursor goes on a safe hidden cell, B is pressed five times there and then
                // the left trigger alone; with no A under the trigger, UsedBomb must stay false
                // after the loss.
                PointAt(board, c => c.CellState == CellState.Hidden && !c.IsMine);
                for (int i = 0; i < 5; i++)
                {
                    yield return Buttons.B;
                }
                yield return Buttons.LeftTrigger;
                yield return loseAfterFirstReveal(game);
                Assert.False(board.UsedBomb);
                yield return 60;
                string played = snapshot(board);
                // Entry 1 on the game over screen replays; once the screen reports the replay
                // running, A must set stopReplay and bring the game over screen back, and 60
                // frames later the board must match the one that was lost.
                yield return Choose(1);
                yield return (Func<bool>)(() => Field<bool>(screen, "replayRunning"));
                yield return Buttons.A;
                Assert.True(Field<bool>(screen, "stopReplay"));
                yield return TopIs<GameOverScreen>(game);
                yield return 60;
                Assert.Equal(played, snapshot(board));
            }
        }

        [Fact]
        public void PauseResumesStartsANewGameShowsControlsAndExitsToTheMenu()
        {
            Run(script);

            IEnumerable<object> script(Game1 game)
            {
                yield return startEasy(game);
                MainGameScreen screen = (MainGameScreen)Top(game);
                // A reveals a cell so the game holds a move; Start pauses, and entry 0 resumes.
                yield return Buttons.A;
                yield return Buttons.Start;
                yield return TopIs<PauseGameMenu>(game);
                yield return Choose(0);
                yield return TopIs<MainGameScreen>(game);
                yield return Buttons.Start;
                yield return Choose(2);
                yield return TopIs<HelpScreen>(game);
                // B from the controls returns to the pause menu; DPadUp then A must start a new
                // game, after which the screen captured at the start holds no moves.
                yield return Buttons.B;
                yield return TopIs<PauseGameMenu>(game);
                yield return Buttons.DPadUp;
                yield return Buttons.A;
                yield return TopIs<MainGameScreen>(game);
                Assert.Empty(Field<List<GameMove>>(screen, "gameMoves"));
                yield return Buttons.Start;
                // Entry 4 of the pause menu exits, and only the main menu may be left.
                yield return Choose(4);
                yield return TopIs<MainMenu>(game);
                Assert.Single(Screens(game));
            }
        }

        [Fact]
        public void SaveAndExitWritesTheSaveThatResumeReplaysToTheSameBoard()
        {
            Run(script);

            IEnumerable<object> script(Game1 game)
            {
                yield return startEasy(game);
                MinesweeperBoard board = Board(game);
                yield return Buttons.A;
                yield return 20;
                // PointAt's cursor change is no button press, so the save holds just the two
                // presses, the reveal and the flag.
                Cell flagged = PointAt(board, c => c.CellState == CellState.Hidden);
                yield return Buttons.B;
                string saved = snapshot(board);
                yield return Buttons.Start;
                yield return Choose(3);
                yield return TopIs<MainMenu>(game);

                string[] lines = File.ReadAllLines(Path.Combine(StorageRoot, "XNAMinesweeper", "SaveGame"));
                Assert.Equal(new[] { "10", "10", "9", board.Rand.Seed.ToString(), "Easy" }, lines.Take(5));
                Assert.Equal(new[] { "5", "5", ((int)Buttons.A).ToString(), board.CursorXPos.ToString(), board.CursorYPos.ToString(), ((int)Buttons.B).ToString() }, lines.Skip(6));

                // Difficulty entry 5 resumes the save; the script waits 30 frames, then until the
                // replay stops, then 30 more before the new board must match the saved snapshot.
                yield return Choose(0);
                yield return TopIs<GameDifficultyMenu>(game);
                yield return Choose(5);
                yield return TopIs<MainGameScreen>(game);
                yield return 30;
                yield return (Func<bool>)(() => !Field<bool>(Top(game), "replayRunning"));
                yield return 30;
                Assert.Equal(saved, snapshot(Board(game)));
            }
        }

        [Fact]
        public void CustomGameKeepsItsSizesInRangeAndLeavesTwoCellsFreeOfMines()
        {
            Run(script, fullGame: true);

            IEnumerable<object> script(Game1 game)
            {
                yield return ToMainMenu(game);
                yield return Choose(0);
                yield return TopIs<GameDifficultyMenu>(game);
                yield return Choose(4);
                yield return TopIs<CustomGameCreatorScreen>(game);
                // Ten DPadLeft presses on the first row must leave the width at 1 and the mines at
                // 8.
                for (int i = 0; i < 10; i++)
                {
                    yield return Buttons.DPadLeft;
                }
                Assert.Equal(1, Field<NumberMenuItem>(Top(game), "widthOption").Value);
                Assert.Equal(8, Field<NumberMenuItem>(Top(game), "mineOption").Value);
                yield return Buttons.DPadDown;
                // After 200 frames on the right stick the height row must read 500.
                yield return (Action)(() => VirtualGamePad.Hold(Buttons.RightThumbstickRight));
                yield return 200;
                yield return (Action)(() => VirtualGamePad.Release(Buttons.RightThumbstickRight));
                yield return 2;
                Assert.Equal(500, Field<NumberMenuItem>(Top(game), "heightOption").Value);
                // Choose counts from the height row, entry 1, so its two downs reach entry 3
                // before A; the board must then be 1 by 500 with 8 mines and of type Custom.
                yield return Choose(2);
                yield return TopIs<MainGameScreen>(game);
                MinesweeperBoard board = Board(game);
                Assert.Equal(new[] { 1, 500, 8 }, new[] { board.Width, board.Height, board.NoOfMines });
                Assert.Equal("Custom", ((MainGameScreen)Top(game)).GetGameStats().GameType);
            }
        }

        [Fact]
        public void OptionsApplyVolumesAtOnceAndAThemeOnlyInTheFullGame()
        {
            Run(script);

            IEnumerable<object> script(Game1 game)
            {
                yield return ToMainMenu(game);
                yield return Choose(1);
                yield return TopIs<OptionsMenu>(game);
                // One row down and one DPadLeft must leave the music volume at 0.74, compared to
                // three decimals.
                yield return Buttons.DPadDown;
                yield return Buttons.DPadLeft;
                Assert.Equal(0.74f, XAudioEngine.MusicVolume, 3);
                yield return Buttons.DPadDown;
                // The next row down is the sound effects; 60 frames on the right stick must leave
                // them at 1.
                yield return (Action)(() => VirtualGamePad.Hold(Buttons.RightThumbstickRight));
                yield return 60;
                yield return (Action)(() => VirtualGamePad.Release(Buttons.RightThumbstickRight));
                yield return 2;
                Assert.Equal(1f, XAudioEngine.SFXVolume);

                // Two ups reach entry 0, which opens the theme screen.
                yield return Buttons.DPadUp;
                yield return Buttons.DPadUp;
                yield return Buttons.A;
                yield return TopIs<ThemeChangingScreen>(game);
                XTexture2D tile = XTextureManager.GetXTex2d("HiddenTile");
                // In the trial A must leave the HiddenTile texture as it was; once IsTrialMode is
                // cleared for this process, A must put a different texture under that name.
                yield return Buttons.A;
                Assert.Same(tile, XTextureManager.GetXTex2d("HiddenTile"));
                yield return (Action)(() => Guide.IsTrialMode = false);
                yield return Buttons.A;
                Assert.NotSame(tile, XTextureManager.GetXTex2d("HiddenTile"));
                yield return Buttons.B;
                yield return TopIs<OptionsMenu>(game);
            }
        }

        [Fact]
        public void ControlsOpenOverTheMainMenuAndBCloses()
        {
            Run(script);

            IEnumerable<object> script(Game1 game)
            {
                yield return ToMainMenu(game);
                yield return Choose(2);
                yield return TopIs<HelpScreen>(game);
                // The help screen must open on top, with the main menu still first in the list.
                Assert.IsType<MainMenu>(Screens(game)[0]);
                yield return Buttons.B;
                yield return TopIs<MainMenu>(game);
            }
        }

        [Fact]
        public void CreditsShowAndBGoesBackToTheMenu()
        {
            Run(script);

            IEnumerable<object> script(Game1 game)
            {
                yield return ToMainMenu(game);
                // Entry 4 of the main menu opens the credits.
                yield return Choose(4);
                yield return TopIs<CreditsScreen>(game);
                yield return Buttons.B;
                yield return TopIs<MainMenu>(game);
            }
        }

        [Fact]
        public void FastestTimesCycleThroughTheDifficultiesAndWrap()
        {
            Run(script);

            IEnumerable<object> script(Game1 game)
            {
                yield return ToMainMenu(game);
                yield return Choose(3);
                yield return TopIs<HighScoreDisplayScreen>(game);
                // Left from choice 0 wraps to 3 and right from 3 back to 0; by then the Expert
                // file must exist in the new save folder.
                yield return Buttons.DPadLeft;
                Assert.Equal(3, Field<int>(Top(game), "currentChoice"));
                Assert.True(File.Exists(Path.Combine(StorageRoot, "XNAMinesweeper", "Expert")));
                yield return Buttons.DPadRight;
                Assert.Equal(0, Field<int>(Top(game), "currentChoice"));
                yield return Buttons.B;
                yield return TopIs<MainMenu>(game);
            }
        }

        [Fact]
        public void ExitQuitsTheFullGame()
        {
            // Run must return false: in the full game entry 5 quits during the 10 frames that
            // follow, before the script ends.
            Assert.False(Run(script, fullGame: true));

            IEnumerable<object> script(Game1 game)
            {
                yield return ToMainMenu(game);
                yield return Choose(5);
                yield return 10;
            }
        }

        [Fact]
        public void ExitInTheTrialThanksThePlayerThenQuitsAfterTenSeconds()
        {
            Assert.False(Run(script));

            IEnumerable<object> script(Game1 game)
            {
                yield return ToMainMenu(game);
                yield return Choose(6);
                yield return TopIs<PurchaseFull>(game);
                // Waits until the thank-you screen's lifetime passes 9000, checks it is still on
                // top, then the game must quit within the next 200 frames.
                yield return (Func<bool>)(() => Field<float>(Top(game), "screenLifeTime") > 9000);
                Assert.IsType<PurchaseFull>(Top(game));
                yield return 200;
            }
        }

        [Fact]
        public void PurchaseInTheTrialBuysNothing()
        {
            Run(script);

            IEnumerable<object> script(Game1 game)
            {
                yield return ToMainMenu(game);
                // In the trial entry 5 is the purchase; Guide.ShowMarketplace does nothing here,
                // so the game stays a trial on a seven-entry main menu.
                yield return Choose(5);
                yield return 5;
                Assert.True(Guide.IsTrialMode);
                Assert.IsType<MainMenu>(Top(game));
                Assert.Equal(7, Field<List<XMenuEntry>>(Top(game), "menuEntries").Count);
            }
        }

        [Fact]
        public void ADisconnectedControllerCoversThePlayUntilItIsBack()
        {
            Run(script);

            IEnumerable<object> script(Game1 game)
            {
                yield return startEasy(game);
                // Unplugging mid-game must cover the board with ControllerDisconnected, and
                // plugging back in must uncover it.
                yield return (Action)VirtualGamePad.Detach;
                yield return TopIs<ControllerDisconnected>(game);
                yield return (Action)VirtualGamePad.Attach;
                yield return TopIs<MainGameScreen>(game);
            }
        }

        [Fact]
        public void FpsDisplayAndTextMenuButtonDraw()
        {
            Run(script);

            IEnumerable<object> script(Game1 game)
            {
                // Waits until the SoftPreview texture exists before drawing anything here.
                yield return (Func<bool>)(() => XTextureManager.DoesTextureExist("SoftPreview"));
                SpriteFont font = game.Content.Load<SpriteFont>("Fonts/StandardFont");
                GameTime time = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(16));
                XFPSDisplay fps = new XFPSDisplay(Vector2.Zero, Color.White, 5, font, game);
                fps.Update(time);
                Color[] drawn = draw(game, () => fps.Draw(time));
                // In the 400-pixel-wide target, rows 0 to 19 and rows 22 to 41 must each hold a
                // pixel with red above 128, so the display draws two lines of text.
                Assert.Contains(drawn.Take(400 * 20), c => c.R > 128);
                Assert.Contains(drawn.Skip(400 * 22).Take(400 * 20), c => c.R > 128);

                XTextMenuButton button = new XTextMenuButton(font, "Play", Color.White, Color.Gray);
                button.Position = new Vector2(200, 50);
                SpriteBatch batch = new SpriteBatch(game.GraphicsDevice);
                button.Update(628, true);
                int selected = draw(game, () => { batch.Begin(SpriteBlendMode.AlphaBlend); button.Draw(batch, true); batch.End(); }).Count(c => c.R > 200);
                button.Update(0, false);
                button.Update(0, false);
                button.Update(0, false);
                int normal = draw(game, () => { batch.Begin(SpriteBlendMode.AlphaBlend); button.Draw(batch, false); batch.End(); }).Count(c => c.R > 100);
                // Selected, more pixels must pass red 200 than pass red 100 drawn normally after
                // three unselected updates, by over a fifth: 130 against 100 passes, 115 does not.
                Assert.True(selected > normal * 1.2, selected + " " + normal);
            }
        }

        static Color[] draw(Game game, Action drawing)
        {
            // Draws into a new 400 by 100 target cleared to black and sets the back buffer again
            // before reading; the pixels come row by row, so row r starts at index 400 * r.
            RenderTarget2D target = new RenderTarget2D(game.GraphicsDevice, 400, 100);
            game.GraphicsDevice.SetRenderTarget(target);
            game.GraphicsDevice.Clear(Color.Black);
            drawing();
            game.GraphicsDevice.SetRenderTarget(null);
            Color[] data = new Color[400 * 100];
            target.GetData(data);
            return data;
        }
    }
}
