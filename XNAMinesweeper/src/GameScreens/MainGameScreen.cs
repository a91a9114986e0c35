/*
 * Runs one game of Minesweeper on a MinesweeperBoard that is either created from a size and mine
 * count or rebuilt from a save file. HandleEvents turns controller input into cursor moves and
 * cell actions and logs each action as a GameMove. Update follows the cursor with the camera,
 * copies the flag count and drives the end-of-game zoom that opens GameOverScreen. A save stores
 * board size, mine count, seed, game type, time and the move log; loading reads them back, and
 * OnInitialize then replays the log on a background thread via PlaybackMoves, which shares the
 * board, stats and flags with the input and update code.
 */
using System;
using System.Collections.Generic;
using Xframework2;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using XNAMinesweeper.GameScreens;
using System.Threading;
using Microsoft.Xna.Framework.GamerServices;
using System.IO;

namespace XNAMinesweeper.GameScreens
{
    class MainGameScreen : XGameScreen
    {
        MinesweeperBoard board = new MinesweeperBoard();
        /// <summary>
        /// True while PlaybackMoves is running on its thread; HandleEvents then ignores play input
        /// and only listens for A.
        /// </summary>
        bool replayRunning;
        /// <summary>
        /// Set by an A press during a replay; PlaybackMoves then skips its 200 ms pause per move,
        /// so the rest of the log is applied at once.
        /// </summary>
        bool stopReplay;
        /// <summary>
        /// Blocks all input while a save is being loaded; PlaybackMoves clears it when the replay
        /// starts.
        /// </summary>
        bool lockInput;
        /// <summary>
        /// Once true, HandleEvents takes no more moves and Update starts the end-of-game zoom.
        /// </summary>
        bool gameOver;
        /// <summary>
        /// Keeps GameOverScreen from being added more than once per game; ResetBoard and ShowReplay
        /// clear it.
        /// </summary>
        bool endGameScreenUp;

        /// <summary>
        /// Accumulates dT after a loss; each time it reaches 20 the cursor grows by one.
        /// </summary>
        float gameOverTimer;

        /// <summary>
        /// Hold-to-repeat timers, one per direction, in the same units as dT, which Draw treats as
        /// milliseconds when it shows stats.Time in seconds. A held direction steps the cursor
        /// again each time its timer reaches 200.
        /// </summary>
        float upTimer;
        float downTimer;
        float leftTimer;
        float rightTimer;

        /// <summary>
        /// Every A, B, Y and trigger press, and each left trigger release, is recorded here with
        /// the cursor position, so a save can rebuild the game by replaying the same presses on a
        /// board built from the same seed.
        /// </summary>
        List<GameMove> gameMoves = new List<GameMove>();
        GameStats stats;

        /// <summary>
        /// False until the first A press, so the clock does not run before the first reveal;
        /// ResetBoard sets it back to false.
        /// </summary>
        bool playing;
        /// <summary>
        /// Mine count kept so ResetBoard can restore FlagsLeft; set by the first constructor or
        /// read from the save file.
        /// </summary>
        int noOfMines;

        /// <summary>
        /// Set by load only after the whole save has been parsed; OnInitialize waits on it.
        /// </summary>
        bool boardLoaded;

        static StorageDevice storageDevice;

        /// <summary>
        /// Empty means a new game; any other value makes OnInitialize load a save and replay it.
        /// </summary>
        string loadGamePath = "";

        public MainGameScreen(int width, int height, int noOfMines, string GameType)
            : base(false)
        {
            stats = new GameStats();
            stats.GameType = GameType;
            stats.Time = 0;
            // Flags start equal to the number of mines, one flag per mine.
            stats.FlagsLeft = this.noOfMines = noOfMines;
            stats.Won = false;
            stats.PlayingReplay = false;

            board.CreateBoard(width, height, noOfMines);
        }

        /// <summary>
        /// No board is built here; OnInitialize creates it, along with the game type and time, from
        /// the save file.
        /// </summary>
        public MainGameScreen(string fileName)
            : base(false)
        {
            stats = new GameStats();
            stats.Won = false;

            loadGamePath = fileName;
        }

        public override void OnInitialize()
        {
            if (loadGamePath != "")
            {
                lockInput = true;

                loadGame(loadGamePath);

                // Blocks until the board is loaded or the screen is asked to close, such as after
                // a failed load that exits to the main menu.
                while(!boardLoaded && !CanKill)
                {
                    Thread.Sleep(100);
                }

                if (!CanKill)
                {
                    // Replays the loaded move log so the board reaches the saved position, after
                    // which play continues from there.
                    ShowReplay();
                }
            }
            XAudioEngine.PlaySoundEffect("StartGame");
        }

        public override void HandleEvents(float dT, XInput input)
        {
            // Checked before the lockInput return, so a missing controller is also reported while
            // a save is loading.
            if (!input.ControlIsConnected(XInput.ActiveIndex))
            {
                screenManager.addScreen(new ControllerDisconnected());
            }

            if (lockInput)
            {
                return;
            }

            if (replayRunning)
            {
                if (input.ButtonPress(XInput.ActiveIndex, Buttons.A))
                {
                    stopReplay = true;
                }
            }
            else
            {
                if (!gameOver)
                {
                    if (playing)
                    {
                        // The clock advances only between the first reveal and game over.
                        stats.Time += dT;
                    }

                    if (input.ButtonPress(XInput.ActiveIndex, Buttons.Start))
                    {
                        screenManager.addScreen(new PauseGameMenu(this));
                    }
                    // A press moves once at once and zeroes the timer; holding adds dT each frame
                    // and steps again at 200. At 16 ms per frame, a held left moves on the press
                    // and again 13 frames later, at 208.
                    if (input.ButtonPress(XInput.ActiveIndex, Buttons.DPadLeft) || input.ButtonPress(XInput.ActiveIndex, Buttons.LeftThumbstickLeft))
                    {
                        board.MoveActiveCellLeft();
                        leftTimer = 0;
                    }
                    else if (input.ButtonDown(XInput.ActiveIndex, Buttons.DPadLeft) || input.ButtonDown(XInput.ActiveIndex, Buttons.LeftThumbstickLeft))
                    {
                        if ((leftTimer += dT) >= 200)
                        {
                            board.MoveActiveCellLeft();
                            leftTimer = 0;
                        }
                    }
                    else
                    {
                        leftTimer = 0;
                    }
                    if (input.ButtonPress(XInput.ActiveIndex, Buttons.DPadRight) || input.ButtonPress(XInput.ActiveIndex, Buttons.LeftThumbstickRight))
                    {
                        board.MoveActiveCellRight();
                        rightTimer = 0;
                    }
                    else if (input.ButtonDown(XInput.ActiveIndex, Buttons.DPadRight) || input.ButtonDown(XInput.ActiveIndex, Buttons.LeftThumbstickRight))
                    {
                        if ((rightTimer += dT) >= 200)
                        {
                            board.MoveActiveCellRight();
                            rightTimer = 0;
                        }
                    }
                    else
                    {
                        rightTimer = 0;
                    }
                    if (input.ButtonPress(XInput.ActiveIndex, Buttons.DPadUp) || input.ButtonPress(XInput.ActiveIndex, Buttons.LeftThumbstickUp))
                    {
                        board.MoveActiveCellUp();
                        upTimer = 0;
                    }
                    else if (input.ButtonDown(XInput.ActiveIndex, Buttons.DPadUp) || input.ButtonDown(XInput.ActiveIndex, Buttons.LeftThumbstickUp))
                    {
                        if ((upTimer += dT) >= 200)
                        {
                            board.MoveActiveCellUp();
                            upTimer = 0;
                        }
                    }
                    else
                    {
                        upTimer = 0;
                    }
                    if (input.ButtonPress(XInput.ActiveIndex, Buttons.DPadDown) || input.ButtonPress(XInput.ActiveIndex, Buttons.LeftThumbstickDown))
                    {
                        board.MoveActiveCellDown();
                        downTimer = 0;
                    }
                    else if (input.ButtonDown(XInput.ActiveIndex, Buttons.DPadDown) || input.ButtonDown(XInput.ActiveIndex, Buttons.LeftThumbstickDown))
                    {
                        if ((downTimer += dT) >= 200)
                        {
                            board.MoveActiveCellDown();
                            downTimer = 0;
                        }
                    }
                    else
                    {
                        downTimer = 0;
                    }

                    // The right stick moves the cursor one cell on every frame it is off centre,
                    // with no repeat delay, and both axes can move in the same frame.
                    float rSx = input.RightThumbstick(XInput.ActiveIndex).X;
                    if (rSx > 0)
                    {
                        board.MoveActiveCellRight();
                    }
                    else if(rSx < 0)
                    {
                        board.MoveActiveCellLeft();
                    }

                    float rSy = input.RightThumbstick(XInput.ActiveIndex).Y;
                    if (rSy > 0)
                    {
                        board.MoveActiveCellUp();
                    }
                    else if (rSy < 0)
                    {
                        board.MoveActiveCellDown();
                    }


                    // Logged with the cursor position at the time of the press. RevealCell
                    // returning true means a mine was hit, which ends the game as a loss.
                    if (input.ButtonPress(XInput.ActiveIndex, Buttons.A))
                    {
                        gameMoves.Add(new GameMove(board.CursorXPos, board.CursorYPos, Buttons.A));
                        if (board.RevealCell())
                        {                            
                            gameOver = true;
                            stats.Won = false;
                            board.DetonateAllMines();
                            XAudioEngine.PlaySoundEffect("whooosh");
                            XInput.VibrateController(XInput.ActiveIndex, 1000, 0.3f, 0.3f);
                            
                        }
                        // Starts the clock on the first A press, even one that hits a mine.
                        playing = true;
                    }
                    if (input.ButtonPress(XInput.ActiveIndex, Buttons.B))
                    {
                        gameMoves.Add(new GameMove(board.CursorXPos, board.CursorYPos, Buttons.B));
                        board.FlagCell();
                    }
                    if (input.ButtonPress(XInput.ActiveIndex, Buttons.Y))
                    {
                        gameMoves.Add(new GameMove(board.CursorXPos, board.CursorYPos, Buttons.Y));
                        board.QuestionCell();
                    }
                    // The size is set from UsingBomb as the previous frame left it, before this
                    // frame's trigger state is read below; once UsedBomb is true the size is no
                    // longer changed here.
                    if (!board.UsedBomb)
                    {
                        if (board.UsingBomb)
                        {
                            board.CursorSize = 2;
                        }
                        else
                        {
                            board.CursorSize = 0;
                        }
                    }
                    board.UsingBomb = input.ButtonDown(XInput.ActiveIndex, Buttons.LeftTrigger);
                    if (input.ButtonPress(XInput.ActiveIndex, Buttons.LeftTrigger) || input.ButtonRelease(XInput.ActiveIndex, Buttons.LeftTrigger))
                    {
                        // The trigger's press and its release are both logged. PlaybackMoves flips
                        // UsingBomb on each logged trigger move, so a replay aims the bomb only
                        // while the trigger was held.
                        gameMoves.Add(new GameMove(board.CursorXPos, board.CursorYPos, Buttons.LeftTrigger));
                    }
                    // A right trigger press is only logged; PlaybackMoves has no case for it, so
                    // during replay it adds only the pause.
                    if (input.ButtonPress(XInput.ActiveIndex, Buttons.RightTrigger))
                    {
                        gameMoves.Add(new GameMove(board.CursorXPos, board.CursorYPos, Buttons.RightTrigger));
                    }

                    // XNA reports trigger pull from 0 to 1, so the zoom ranges from 1 when
                    // released to 2 when fully pulled.
                    screenManager.GameCamera.SetZoom(1f + input.RightTrigger(XInput.ActiveIndex));
                    // The !gameOver guard keeps a mine hit on this same frame from also counting
                    // as a win.
                    if (!gameOver && board.AllMinesFlagged())
                    {
                        XAudioEngine.PlaySoundEffect("whooosh");
                        stats.Won = true;
                        gameOver = true;
                    }
                }
            }
        }       

        public void ShowReplay()
        {
            // Resets zoom and end-of-game state, then runs PlaybackMoves on a new thread so Update
            // and Draw keep running while the moves are applied with pauses.
            screenManager.GameCamera.SetZoom(1f);
            gameOver = false;
            board.CursorSize = 0;
            board.ShowMines = false;
            endGameScreenUp = false;
            stopReplay = false;

            new Thread(PlaybackMoves).Start();
        }

        /// <summary>
        /// preserveSeed is passed on to board.ResetBoard; the pause menu's New game passes false.
        /// The move log is cleared so a later save holds only moves made after the reset.
        /// </summary>
        public void ResetBoard(bool preserveSeed)
        {
            gameOver = false;
            board.CursorSize = 0;
            board.ResetBoard(preserveSeed);
            board.ShowMines = false;
            endGameScreenUp = false;
            playing = false;
            stats.Time = 0;
            stats.FlagsLeft = noOfMines;
            stats.Won = false;
            gameMoves.Clear();
        }

        /// <summary>
        /// Runs on the thread started by ShowReplay: it resets the board, reapplies each logged
        /// move at its recorded cursor position in order, then settles win or continue once the log
        /// is done.
        /// </summary>
        public void PlaybackMoves()
        {
            replayRunning = true;
            stats.PlayingReplay = true;
            // replayRunning is already set above, so clearing lockInput never leaves a frame where
            // play input is accepted; it lets A reach the stopReplay check.
            lockInput = false;
            // Restarts the board before the log is reapplied; the log only reproduces the game if
            // the layout matches the one it was recorded on.
            board.ResetBoard(true);
            for(int i = 0; i < gameMoves.Count; ++i)
            {
                GameMove move = gameMoves[i];

                board.SetActiveCell(move.XPos, move.YPos);
                switch(move.ButtonPressed)
                {
                    case Buttons.A:
                        if (board.RevealCell())
                        {
                            XAudioEngine.PlaySoundEffect("whooosh");
                            gameOver = true;
                            stats.Won = false;
                            board.DetonateAllMines();
                        }
                        break;
                    case Buttons.B:
                        board.FlagCell();
                        break;
                    case Buttons.Y:
                        board.QuestionCell();
                        break;
                    case Buttons.LeftTrigger:
                        // The press and the release of the trigger are both logged, so each
                        // trigger entry flips aiming: the first turns it on and the next turns it
                        // off.
                        board.UsingBomb = !board.UsingBomb;
                        // As in play, the cursor size is left alone once the bomb is used.
                        if (board.UsedBomb)
                        {
                            break;
                        }
                        if (board.UsingBomb)
                        {
                            board.CursorSize = 2;
                        }
                        else
                        {
                            board.CursorSize = 0;
                        }
                        break;
                }

                // 200 ms between moves; once stopReplay is set, the remaining moves run with no
                // pause.
                if (!stopReplay)
                {
                    Thread.Sleep(200);
                }            
            }

            board.ForceFlagRecount();
            // A replay that ends with all mines flagged and no mine hit counts as a win.
            // PlayingReplay stays true only in that case; otherwise it is cleared and play can
            // resume.
            if (!gameOver && board.AllMinesFlagged())
            {
                stats.Won = true;                
                gameOver = true;
                XAudioEngine.PlaySoundEffect("whooosh");
            }
            else
            {
                stats.PlayingReplay = false;
            }

            replayRunning = false;
        }        

        public override void OnDeinitialize()
        {
            board.Cleanup();
            base.OnDeinitialize();
        }

        public override void Update(float dT)
        {
            // A save that failed to load leaves no board; the screen is already leaving.
            if (CanKill)
            {
                return;
            }

            // The camera eases toward the cursor each frame, including while a replay is moving
            // it.
            screenManager.GameCamera.MoveTo(board.CursorPos(), 0.1f);

            stats.FlagsLeft = board.FlagsLeft;

            if (gameOver)
            {
                if (!stats.Won)
                {
                    // After a loss the cursor grows one step each time the timer reaches 20; at 16
                    // ms frames the timer reaches 32 on the second frame, so the cursor grows
                    // about every other frame.
                    gameOverTimer += dT;
                    if (gameOverTimer >= 20)
                    {
                        board.CursorSize += 1;
                        gameOverTimer = 0;
                    }
                }
                // The zoom eases toward 2, and GameOverScreen is added the first time it passes
                // 1.5; endGameScreenUp stops repeats.
                screenManager.GameCamera.LerpToZoom(2.0f, 0.01f);
                if (screenManager.GameCamera.Zoom >= 1.5f && !endGameScreenUp)
                {
                    screenManager.addScreen(new GameOverScreen(this));
                    endGameScreenUp = true;
                }
            }
            board.Update(dT);
            base.Update(dT);
        }

        public GameStats GetGameStats()
        {
            return stats;
        }

        //render the game board
        public override void Draw(SpriteBatch batch, XPrimitiveBatch primitiveBatch)
        {
            batch.Begin();
            batch.Draw(XTextureManager.GetTex2d("Background"), Vector2.Zero, Color.White);
            batch.End();

            // The board is drawn with the camera's world matrix so pan and zoom apply; the
            // background and HUD are drawn without it, in screen space.
            batch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.BackToFront, SaveStateMode.None, screenManager.GameCamera.GetWorldMatrix());
            board.Render(batch, screenManager.GameCamera);
            batch.End();

            batch.Begin(SpriteBlendMode.AlphaBlend);
            batch.Draw(XTextureManager.GetTex2d("Hud"), Vector2.Zero, Color.White);
            XFont font = XFontManager.GetXFont("HudFont");
            float offSet = font.Measure("b").Y;
            Vector2 textPos = new Vector2(110, 110);
            font.Print(batch, "Flags left: " + stats.FlagsLeft.ToString(), textPos, Color.Black, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
            textPos.Y += offSet;
            // stats.Time is in milliseconds: 12345.6 gives whole seconds 12 and (int)345.6 / 100 =
            // 3 tenths, shown as "12.3".
            string time = ((int)(stats.Time * 0.001f)).ToString() + "." + ((int)(stats.Time % 1000f) / 100).ToString();
            font.Print(batch, "Total Time: " + time, textPos, Color.Black, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
            textPos.Y += offSet;
            font.Print(batch, "Used Bomb: " + board.UsedBomb.ToString(), textPos, Color.Black, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
            textPos.Y += offSet;

            batch.End();
        }

        public void SaveGame()
        {
            // Nothing is saved without moves; load reads moves in a do-while that needs at least
            // one full move after the header.
            if (gameMoves.Count > 0)
            {
                saveGame("SaveGame");
            }
        }

        void deviceSelected(IAsyncResult result)
        {
            storageDevice = Guide.EndShowStorageDeviceSelector(result);
            saveFile();
        }

        void saveFile()
        {
            if (XStorageDeviceHandler.Device == null)
            {
                List<string> choices = new List<string>();
                choices.Add("Ok");
                Guide.BeginShowMessageBox(XInput.ActiveIndex, "Error!", "Unable to save game, no storage device =[", choices, 0, MessageBoxIcon.Error, null, null);                
            }
            else
            {
                // One value per line: width, height, mine count, seed, game type, time, then x, y
                // and the button as an int for each move. load reads them back in the same order.
                StorageContainer container = XStorageDeviceHandler.Device.OpenContainer("XNAMinesweeper");

                string filePath = Path.Combine(container.Path, "SaveGame");

                // Write the file.
                using (StreamWriter writer = new StreamWriter(filePath))
                {
                    writer.WriteLine(board.Width);
                    writer.WriteLine(board.Height);
                    writer.WriteLine(board.NoOfMines);
                    // The seed lets load rebuild the same mine layout so the replayed moves land
                    // on the same cells.
                    writer.WriteLine(board.Rand.Seed);
                    writer.WriteLine(stats.GameType);
                    writer.WriteLine(stats.Time);
                    foreach (GameMove move in gameMoves)
                    {
                        writer.WriteLine(move.XPos);
                        writer.WriteLine(move.YPos);
                        writer.WriteLine((int)move.ButtonPressed);
                    }
                }

                container.Dispose();
            }
        }

        void saveGame(string filePath)
        {
            saveFile();                        
        }

        void load()
        {
            if (XStorageDeviceHandler.Device == null)
            {
                List<string> choices = new List<string>();
                choices.Add("Ok");
                Guide.BeginShowMessageBox(XInput.ActiveIndex, "Error!", "Unable to load the game =[", choices, 0, MessageBoxIcon.Error, null, null);
                ExitScreen();
                screenManager.addScreen(new MainMenu());
            }
            else
            {
                StorageContainer container = XStorageDeviceHandler.Device.OpenContainer("XNAMinesweeper");

                string filePath = Path.Combine(container.Path, "SaveGame");

                try
                {
                    using (StreamReader reader = new StreamReader(filePath))
                    {
                        try
                        {
                            // C# evaluates arguments left to right, so the first three lines are
                            // read as width, height and mine count, matching saveFile. The mine
                            // count also resets FlagsLeft and noOfMines.
                            board.CreateBoard(int.Parse(reader.ReadLine()), int.Parse(reader.ReadLine()), stats.FlagsLeft = noOfMines = int.Parse(reader.ReadLine()));
                            // The fourth line is the seed.
                            board.ResetBoard(int.Parse(reader.ReadLine()));
                            stats.GameType = reader.ReadLine();
                            stats.Time = float.Parse(reader.ReadLine());

                            int x;
                            int y;
                            Buttons button;

                            // A save with no move lines makes ReadLine return null here; int.Parse
                            // then throws, and the catch below reports the save as corrupt.
                            do
                            {
                                x = int.Parse(reader.ReadLine());
                                y = int.Parse(reader.ReadLine());
                                button = (Buttons)int.Parse(reader.ReadLine());

                                gameMoves.Add(new GameMove(x, y, button));
                            } while (!reader.EndOfStream);

                            // Set only after every line has parsed, releasing the wait in
                            // OnInitialize.
                            boardLoaded = true;
                        }
                        catch (Exception)
                        {
                            //corrupted data in save file
                            List<string> choices = new List<string>();
                            choices.Add("Ok");
                            // Any parse failure or short file lands here; the screen exits to the
                            // main menu and boardLoaded stays false, so OnInitialize stops waiting
                            // through CanKill instead.
                            Guide.BeginShowMessageBox(XInput.ActiveIndex, "Error!", "The save game data has become corrupt and cannot be loaded =[", choices, 0, MessageBoxIcon.Error, null, null);
                            ExitScreen();
                            screenManager.addScreen(new MainMenu());
                        }
                    }
                }
                catch (FileNotFoundException)
                {
                    //file not found
                    List<string> choices = new List<string>();
                    choices.Add("Ok");
                    // A missing save file gets the same corrupt-data message and the same exit to
                    // the main menu.
                    Guide.BeginShowMessageBox(XInput.ActiveIndex, "Error!", "The save game data has become corrupt and cannot be loaded =[", choices, 0, MessageBoxIcon.Error, null, null);
                    ExitScreen();
                    screenManager.addScreen(new MainMenu());
                }

                container.Dispose();
            }
        }

        void loadGame(string filePath)
        {
            load();
        }
    } 
}
