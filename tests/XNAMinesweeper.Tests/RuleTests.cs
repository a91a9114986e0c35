/*
 * Exercises the game's core rules against the real engine types: mine placement and reveals, the
 * flag budget, the area bomb, the win checks, the stored fastest times, a bad or missing save
 * file, screen focus, the 2D camera and the seeded random. Board tests run inside a live game
 * through Run from GameDriver, which steps through a script of yields. The board tests share small
 * helpers that point the board's cursor at a cell and advance its timers. The camera and random
 * tests build their objects directly, without a game.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Xframework2;
using XNAMinesweeper.GameScreens;
using Xunit;
using static XNAMinesweeper.Tests.GameDriver;
using static XNAMinesweeper.Tests.GameplayTests;

namespace XNAMinesweeper.Tests
{
    /// <summary>
    /// The rules that play rests on: the board, the fastest times, the save file, the camera and the
    /// seeded random.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// Boards need the theme and sounds that Game1 loads, so they are made inside a running game.
        /// </summary>
        static void withBoard(int width, int height, int mines, Action<MinesweeperBoard, Cell[,]> check)
        {
            Run(script);

            IEnumerable<object> script(Game1 game)
            {
                // The theme's previews load on a thread of the game's own; this waits them out.
                yield return (Func<bool>)(() => XTextureManager.DoesTextureExist("SoftPreview"));
                // The board is built only after the wait, and check receives it along with the
                // grid from Cells, so tests can read cell states and positions directly.
                MinesweeperBoard board = new MinesweeperBoard();
                board.CreateBoard(width, height, mines);
                check(board, Cells(board));
            }
        }

        /// <summary>
        /// Moves the cursor onto the given cell and reveals it; the tests below treat a true result
        /// as a mine having been hit.
        /// </summary>
        static bool reveal(MinesweeperBoard board, Cell cell)
        {
            PointAt(board, c => c == cell);
            return board.RevealCell();
        }

        /// <summary>
        /// Advances the board twice by a large time step, so that whatever it completes during
        /// Update is done before the caller asserts on cell states.
        /// </summary>
        static void settle(MinesweeperBoard board)
        {
            board.Update(10000);
            board.Update(10000);
        }

        /// <summary>
        /// Flattens the grid so LINQ queries can run over every cell.
        /// </summary>
        static IEnumerable<Cell> all(Cell[,] cells)
        {
            return cells.Cast<Cell>();
        }

        [Fact]
        public void FirstRevealIsNeverAMineAndALossDetonatesEveryMine()
        {
            withBoard(4, 4, 13, (board, cells) =>
            {
                // With 13 of 16 cells mined, a mine is picked as the first reveal. The board must
                // move it away: the call reports no hit, that cell stops being a mine, and the
                // total stays 13.
                Cell mine = all(cells).First(c => c.IsMine);
                Assert.False(reveal(board, mine));
                Assert.False(mine.IsMine);
                Assert.Equal(13, all(cells).Count(c => c.IsMine));
                // A later reveal of a mine is a real hit and returns true.
                Assert.True(reveal(board, all(cells).First(c => c.IsMine)));
                board.DetonateAllMines();
                settle(board);
                // After detonation and settling, every mine must be revealed, marked detonated and
                // hold 9 as its value.
                Assert.All(all(cells).Where(c => c.IsMine), c => Assert.True(c.Detonated && c.CellState == CellState.Revealed && c.Value == 9));
            });
        }

        [Fact]
        public void AnEmptyCellOpensItsWholeRegion()
        {
            withBoard(6, 6, 1, (board, cells) =>
            {
                int mx, my;
                board.GetCellLocation(all(cells).First(c => c.IsMine), out mx, out my);
                // Revealing the corner opposite the mine's quadrant keeps at least two cells
                // between them. For example, with the mine at (1,4) the reveal goes to (5,0),
                // whose value is 0.
                Assert.False(reveal(board, cells[mx < 3 ? 5 : 0, my < 3 ? 5 : 0]));
                settle(board);
                // With one mine among 36 cells, more than 20 revealed cells shows that the opening
                // spread well beyond the clicked cell.
                Assert.True(all(cells).Count(c => c.CellState == CellState.Revealed) > 20);
                Assert.NotEqual(CellState.Revealed, cells[mx, my].CellState);
                for (int y = 0; y < 6; y++)
                {
                    for (int x = 0; x < 6; x++)
                    {
                        if (cells[x, y].CellState == CellState.Revealed)
                        {
                            // A revealed cell's value is 1 exactly when it touches the mine, else
                            // 0.
                            Assert.Equal(Math.Abs(x - mx) <= 1 && Math.Abs(y - my) <= 1 ? 1 : 0, cells[x, y].Value);
                        }
                        // Every revealed zero must have its whole neighbourhood revealed as well,
                        // with the neighbourhood clipped to the 6 by 6 grid.
                        if (cells[x, y].CellState == CellState.Revealed && cells[x, y].Value == 0)
                        {
                            for (int j = Math.Max(0, x - 1); j <= Math.Min(5, x + 1); j++)
                            {
                                for (int k = Math.Max(0, y - 1); k <= Math.Min(5, y + 1); k++)
                                {
                                    Assert.Equal(CellState.Revealed, cells[j, k].CellState);
                                }
                            }
                        }
                    }
                }
            });
        }

        [Fact]
        public void FlagsStayWithinTheBudgetAndQuestionMarksToggle()
        {
            withBoard(5, 5, 2, (board, cells) =>
            {
                // Two mines give two flags, so of the four requests on row 0 only (0,0) and (1,0)
                // take effect, and (2,0) stays hidden.
                for (int x = 0; x < 4; x++)
                {
                    board.FlagCell(x, 0);
                }
                Assert.Equal(0, board.FlagsLeft);
                Assert.Equal(CellState.Hidden, cells[2, 0].CellState);
                // A question mark can still be placed with no flags left, and flagging that cell
                // then changes nothing.
                board.QuestionCell(2, 0);
                board.FlagCell(2, 0);
                Assert.Equal(CellState.QuestionMarked, cells[2, 0].CellState);
                Assert.Equal(0, board.FlagsLeft);

                // Question-marking a flagged cell gives its flag back; asking again toggles the
                // cell to hidden.
                board.QuestionCell(0, 0);
                Assert.Equal(CellState.QuestionMarked, cells[0, 0].CellState);
                Assert.Equal(1, board.FlagsLeft);
                board.QuestionCell(0, 0);
                Assert.Equal(CellState.Hidden, cells[0, 0].CellState);
                // Flagging an already flagged cell clears it and returns its flag, which brings
                // the count back to 2.
                board.FlagCell(1, 0);
                Assert.Equal(CellState.Hidden, cells[1, 0].CellState);
                Assert.Equal(2, board.FlagsLeft);
            });
        }

        [Fact]
        public void TheBombOpensADiamondAndFlagsItsMinesOnceABoard()
        {
            withBoard(9, 9, 20, (board, cells) =>
            {
                // A plain reveal comes first, so the bomb is not the board's opening move.
                reveal(board, cells[0, 0]);
                settle(board);
                // The bomb centres on (4,4) with size 2, covering the 13 cells whose row and
                // column distances from the centre sum to at most 2.
                board.CursorXPos = 4;
                board.CursorYPos = 4;
                board.UsingBomb = true;
                board.CursorSize = 2;
                // The bomb reports no hit even when its area holds mines, because those mines are
                // flagged instead of revealed.
                Assert.False(board.RevealCell());
                settle(board);
                Assert.True(board.UsedBomb);
                for (int y = 2; y <= 6; y++)
                {
                    for (int x = 2; x <= 6; x++)
                    {
                        if (Math.Abs(x - 4) + Math.Abs(y - 4) <= 2)
                        {
                            Assert.Equal(cells[x, y].IsMine ? CellState.Flagged : CellState.Revealed, cells[x, y].CellState);
                        }
                    }
                }

                // The mine found here lies outside the diamond, since mines inside it are now
                // flagged. With UsedBomb already set, a second bomb attempt hits this mine and
                // leaves it unflagged.
                Cell mine = PointAt(board, c => c.IsMine && c.CellState == CellState.Hidden);
                board.UsingBomb = true;
                Assert.True(board.RevealCell());
                Assert.NotEqual(CellState.Flagged, mine.CellState);
            });
        }

        [Fact]
        public void ABoardIsWonWhenEveryMineIsFlagged()
        {
            withBoard(5, 5, 3, (board, cells) =>
            {
                Cell[] mines = all(cells).Where(c => c.IsMine).ToArray();
                foreach (Cell mine in mines.Skip(1))
                {
                    PointAt(board, c => c == mine);
                    board.FlagCell();
                }
                // Flags on all but one mine are not yet a win; the last flag completes it.
                Assert.False(board.AllMinesFlagged());
                PointAt(board, c => c == mines[0]);
                board.FlagCell();
                Assert.True(board.AllMinesFlagged());
            });
        }

        [Fact]
        public void ABoardIsWonWhenOnlyMinesAreHidden()
        {
            withBoard(3, 3, 7, (board, cells) =>
            {
                // On 3 by 3 with 7 mines only two cells are safe. Each holds at least six mines
                // among its neighbours, so revealing one never opens the other.
                Cell[] safe = all(cells).Where(c => !c.IsMine).ToArray();
                reveal(board, safe[1]);
                settle(board);
                Assert.False(board.AllMinesFlagged());
                reveal(board, safe[0]);
                settle(board);
                // The board counts as won once both safe cells are revealed, although no flag was
                // placed.
                Assert.True(board.AllMinesFlagged());
            });
        }

        [Fact]
        public void FastestTimesKeepTenStrictlyFasterTimesInTheirFile()
        {
            Run(script);

            IEnumerable<object> script(Game1 game)
            {
                // Storage is started, and two driver steps pass, before the high score board is
                // created.
                XStorageDeviceHandler.Start();
                yield return 2;
                HighScoreBoard board = new HighScoreBoard("Test");
                string file = Path.Combine(StorageRoot, "XNAMinesweeper", "Test");
                // A fresh board writes ten placeholder entries, each an empty name followed by the
                // time 1000000, and displays none of them.
                Assert.Equal(Enumerable.Repeat(new[] { "", "1000000" }, 10).SelectMany(l => l), File.ReadAllLines(file));
                Assert.Empty(board.GetHighscoresForDisplay());

                // AddHighScore returns the rank taken, or -1. Traced: a at 5 takes 0; b at 3 takes
                // 0 and pushes a to 1; c at 5 ties a and lands after it at 2; f0 to f6 at 10 to 16
                // fill ranks 3 to 9.
                Assert.Equal(0, board.AddHighScore("a", 5f));
                Assert.Equal(0, board.AddHighScore("b", 3f));
                Assert.Equal(2, board.AddHighScore("c", 5f));
                for (int i = 0; i < 7; i++)
                {
                    Assert.Equal(3 + i, board.AddHighScore("f" + i, 10 + i));
                }
                // With the list full and 16 last, an equal time is rejected. 15.5 is strictly
                // faster, so it replaces the 16 at rank 9.
                Assert.Equal(-1, board.AddHighScore("tie", 16f));
                Assert.Equal(9, board.AddHighScore("x", 15.5f));

                // A second board reading the same file shows that the ranks were stored, one name
                // line and then one time line per entry.
                List<HighScore> kept = new HighScoreBoard("Test").GetHighscoresForDisplay();
                Assert.Equal(10, kept.Count);
                Assert.Equal("b", kept[0].Name);
                Assert.Equal(15.5f, kept[9].Time);
                Assert.Equal(new[] { "b", "3", "a", "5" }, File.ReadLines(file).Take(4));
            }
        }

        [Fact]
        public void ACorruptOrMissingSaveGoesBackToTheMenu()
        {
            string root = Path.Combine(Path.GetTempPath(), "xnams-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(root, "XNAMinesweeper"));
            // A private storage root is seeded with a one-line save file that cannot be read as a
            // game.
            File.WriteAllLines(Path.Combine(root, "XNAMinesweeper", "SaveGame"), new[] { "corrupt" });
            Run(script, storageRoot: root);

            IEnumerable<object> script(Game1 game)
            {
                yield return ToMainMenu(game);
                yield return Choose(0);
                yield return TopIs<GameDifficultyMenu>(game);
                // After picking entry 5 and waiting five steps, the main menu must be back on top
                // with no game screen left on the stack.
                yield return Choose(5);
                yield return 5;
                Assert.IsType<MainMenu>(Top(game));
                Assert.Empty(Screens(game).OfType<MainGameScreen>());

                yield return Choose(0);
                yield return TopIs<GameDifficultyMenu>(game);
                // The same path is checked again with the save file deleted instead of corrupt.
                File.Delete(Path.Combine(root, "XNAMinesweeper", "SaveGame"));
                yield return Choose(5);
                yield return 5;
                Assert.IsType<MainMenu>(Top(game));
                Assert.Empty(Screens(game).OfType<MainGameScreen>());
            }
        }

        /// <summary>
        /// Counts the times it gains focus.
        /// </summary>
        class FocusScreen : XGameScreen
        {
            public int Focused;

            public FocusScreen(bool isPopup)
                : base(isPopup)
            {
            }

            public override void OnGainFocus()
            {
                Focused++;
            }

            public override void HandleEvents(float dT, XInput input)
            {
            }

            public override void Draw(Microsoft.Xna.Framework.Graphics.SpriteBatch batch, XPrimitiveBatch primitiveBatch)
            {
            }
        }

        [Fact]
        public void TheScreenBeneathAClosedScreenGainsFocusAgain()
        {
            Run(script);

            IEnumerable<object> script(Game1 game)
            {
                yield return TopIs<SplashScreen>(game);
                XScreenManager manager = game.Components.OfType<XScreenManager>().First();
                FocusScreen below = new FocusScreen(false);
                FocusScreen popup = new FocusScreen(true);
                // Both screens go on top of the splash, and closing the popup must hand focus back
                // to the screen beneath.
                manager.addScreen(below);
                manager.addScreen(popup);
                yield return 2;
                popup.ExitScreen();
                yield return 2;
                Assert.Same(below, Top(game));
                // The count of 2 expects one focus gain before the popup covered the screen and
                // one more after the popup closed.
                Assert.Equal(2, below.Focused);
            }
        }

        [Fact]
        public void CameraFloorsZoomWrapsRotationAndMapsItsCentre()
        {
            XCamera2D camera = new XCamera2D(800, 600);
            // A zoom of 0 is raised to the 0.01 floor. Rotation wraps into 0 to 2π, so 7 becomes
            // about 0.717 and -1 about 5.283, compared to four decimals.
            camera.Zoom = 0;
            Assert.Equal(0.01f, camera.Zoom);
            camera.Rotation = 7;
            Assert.Equal(7 - MathHelper.TwoPi, camera.Rotation, 4);
            camera.Rotation = -1;
            Assert.Equal(MathHelper.TwoPi - 1, camera.Rotation, 4);

            camera.Rotation = 0;
            camera.Zoom = 2;
            camera.LookAt(new Vector2(100, 50));
            // Update runs between setting the view and reading the matrices and the rectangle
            // below.
            camera.Update();
            // The look-at point maps to the screen centre, (400, 300).
            Assert.Equal(new Vector2(400, 300), Vector2.Transform(new Vector2(100, 50), camera.GetWorldMatrix()));
            // The bottom-right screen corner maps to (900, 650): the look-at point plus the 400 by
            // 300 centre offset times the zoom of 2.
            Assert.Equal(new Vector2(100 + 400 * 2, 50 + 300 * 2), Vector2.Transform(new Vector2(800, 600), camera.GetScreenToWorldMarix()));
            // The bounds are the 800 by 600 view scaled by 2 and centred on (100, 50), so the left
            // is 100 - 800 = -700 and the top is 50 - 600 = -550.
            Assert.Equal(new Rectangle(-700, -550, 1600, 1200), camera.GetBoundingRect());
        }

        [Fact]
        public void RandomResetReplaysItsSequence()
        {
            XRandom random = new XRandom();
            int[] first = { random.NextInt(), random.NextInt(100), random.NextInt(5, 9) };
            // After Reset, all three overloads replay the same values in order.
            random.Reset();
            Assert.Equal(first, new[] { random.NextInt(), random.NextInt(100), random.NextInt(5, 9) });
            int seed = random.Seed;
            // SetSeed with a different value leaves Seed unchanged, and a Reset afterwards still
            // starts with the original first number.
            random.SetSeed(seed + 1);
            Assert.Equal(seed, random.Seed);
            random.Reset();
            Assert.Equal(first[0], random.NextInt());
        }
    }
}
