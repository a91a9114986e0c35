using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xframework2;

namespace XNAMinesweeper
{
    class MinesweeperBoard
    {
        int width;
        int height;
        int flagsLeft;

        public bool UsingBomb = false;
        bool usedBomb;

        Cell[,] cells;
        int noOfMines;
        int activeCellX;
        int activeCellY;

        int cursorSize;

        public Vector2 CellSize = Vector2.Zero;
        public Vector2 Position = Vector2.Zero;
        public Vector2 HalfCellSize = Vector2.Zero;

        bool firstMine = true;

        public bool ShowMines = false;

        List<Cell> cellstoReveal = new List<Cell>();
        object locker = new object();

        RevealParticleSystem particles = new RevealParticleSystem(20);

        public XRandom Rand = new XRandom();

        public int Width {  get { return this.width; } }
        public int Height {  get { return this.height; } }
        public int FlagsLeft { get { return flagsLeft; } }
        public bool UsedBomb { get { return usedBomb; } }
        public int NoOfMines { get { return this.noOfMines; } }

        public int CursorXPos { get { return activeCellX; } set { activeCellX = value; } }
        public int CursorYPos { get { return activeCellY; } set { activeCellY = value; } }

        public int CursorSize
        {
            get { return cursorSize; }
            set { cursorSize = Math.Max(0, value); }
        }

        /// <summary>
        /// Called in the Constructor for the bulk of the particle system.
        /// </summary>
        public MinesweeperBoard()
        {
            particles.Initialize();
        }

        public void Cleanup()
        {
        }

        /// <summary>
        /// Gets the size of the board in pixels 
        /// </summary>
        /// <returns>A 2D Vector containg the size</returns>
        public Vector2 GetSize()
        {
            return new Vector2(width, height) * CellSize;
        }

        /// <summary>
        /// Creates a new board based on the parameterized information
        /// </summary>
        /// <param name="width">The width of the board, in cells to be made.</param>
        /// <param name="height">The height of the board, in cells to be made.</param>
        /// <param name="noOfMines">The amount of mines to be placed on the board.</param>
        public void CreateBoard(int width, int height, int noOfMines)
        {
            this.width = width;
            this.height = height;
            this.noOfMines = noOfMines;

            // Starts the cursor in the middle cell, rounded down; a 9x9 board puts it at (4, 4).
            activeCellX = (int)Math.Floor(width / 2f);
            activeCellY = (int)Math.Floor(height / 2f);
            
            

            // to prevent board generation from crashing
            if (this.noOfMines >= width * height)
                this.noOfMines = (width * height) - 2;

            XTexture2D tex = XTextureManager.GetXTex2d("HiddenTile");

            // Cell size comes from one frame of the hidden tile texture, so the theme must be
            // loaded before the board is created.
            this.CellSize = new Vector2(tex.FrameWidth, tex.FrameHeight);
            this.HalfCellSize = CellSize * 0.5f;

            cells = new Cell[width, height];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    // Each cell's position is its centre in world space, because rendering draws
                    // around HalfCellSize as origin.
                    cells[x, y] = new Cell(particles, (new Vector2(x, y) * CellSize) + Position + (CellSize * 0.5f), CellSize);
                }
            }

            // Draws a new random seed for the first layout, so CreateBoard must run before either
            // ResetBoard overload can touch cells.
            this.ResetBoard(false);
        }

        /// <summary>
        /// Resets the board back to it's init state, and also overrides the Seed
        /// </summary>
        /// <param name="seed">Seed to be used to reset the main Random object, for mine randomization</param>
        public void ResetBoard(int seed)
        {
            // Equal seeds give equal mine layouts, so a board can be replayed.
            Rand = new XRandom(seed);
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    cells[x, y].ResetCell();
                }
            }
            firstMine = true;
            usedBomb = false;
            // The flag budget always equals the mine count, so on a fresh board the player can
            // plant at most one flag per mine.
            flagsLeft = this.noOfMines;
            this.randomizeMines();
        }

        /// <summary>
        /// Resets the board back to it's init state, optionally resetting the seed
        /// to the origional seed, or resetting it wih a new random seed
        /// </summary>
        /// <param name="preserveSeed">When false, resets the main Random object to
        /// a new random seed. When true, resets the randomwith the origional seed.</param>
        public void ResetBoard(bool preserveSeed)
        {
            // Reset rewinds the current generator so the same layout comes back; a new XRandom
            // gives a new layout.
            if(preserveSeed)
                Rand.Reset();
            else
                Rand = new XRandom();

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    cells[x, y].ResetCell();
                }
            }
            firstMine = true;
            usedBomb = false;
            flagsLeft = this.noOfMines;
            this.randomizeMines();
        }

        /// <summary>
        /// Itterates through the amount of mines in the minefield, and calls the 
        /// placeMine() method for each mine.
        /// </summary>
        void randomizeMines()
        {
            for (int i = 0; i < noOfMines; i++)
            {
                placeMine();
            }
        }

        /// <summary>
        /// Places a  mine in the board using the main random object.
        /// Only a hidden cell that is not already a mine is chosen.
        /// </summary>
        void placeMine()
        {
            int x, y;
            do
            {
                x = Rand.NextInt(0, width);
                y = Rand.NextInt(0, height);

            } while (cells[x, y].IsMine || cells[x, y].CellState != CellState.Hidden);

            cells[x, y].IsMine = true;
        }

        /// <summary>
        /// Goes through all of the cells within the cursor range, and reveals
        /// them, then flags the mines among them if they are NOT flagged.
        /// </summary>
        public void UseBomb()
        {
            // The bomb can only be used once per board; ResetBoard clears this flag.
            usedBomb = true;
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    // Distance is Manhattan, so the area is a diamond; with cursorSize 2 it covers
                    // 13 cells.
                    if (this.distanceFromCursor(x, y) <= cursorSize)
                    {
                        // RevealCell returns true only for a mine, so only mines in the area get
                        // flagged. checkForMine does not draw an explosion while UsingBomb is set,
                        // which is why that flag is cleared only after the loop.
                        if (this.RevealCell(x, y))
                        {
                            if (cells[x, y].CellState != CellState.Flagged)
                                this.FlagCell(x, y);
                        }
                    }
                }
            }
            // Ends bomb mode and shrinks the highlighted area back to one cell.
            UsingBomb = false;
            cursorSize = 0;
            
        }

        /// <summary>
        /// Reveals the Cell that is currently located at the active cursor
        /// location. If there is a bomb, you explode, if not you keep playing
        /// </summary>
        /// <returns>Returns whether or not you stepped on a bomb</returns>
        public bool RevealCell()
        {
            // The lock stops two reveals from running at once, since both would write the shared
            // cellstoReveal list.
            lock (locker)
            {
                if (UsingBomb && !usedBomb)
                {
                    UseBomb();
                    return false;
                }
                else
                    return RevealCell(activeCellX, activeCellY);
            }
        }

        bool RevealCell(int x, int y)
        {
            // Flagged, question-marked and revealed cells are ignored, so a flag protects its cell
            // from an accidental reveal.
            if (cells[x, y].CellState == CellState.Hidden)
            {
                if(checkForMine(x, y))
                    return true;

                else
                {
                    // Clears the first-reveal grace only after a cell turned out safe, counting a
                    // relocated mine as safe.
                    firstMine = false; //Makes it so your first reveal doesn't hit a mine
                    handleRevelaing(x, y);
                }

            }
            return false;
        }

        /// <summary>
        /// Checks to see if there are only mines left on the board, which if true,
        /// then it flags every mine.
        /// </summary>
        public void CheckForOnlyMinesLeft()
        {
            // Returns as soon as any safe cell is still hidden; only when every safe cell is open
            // are the remaining mines auto-flagged.
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    if (cells[x, y].IsMine == false &&
                        cells[x, y].CellState == CellState.Hidden)
                        return;
                }
            }

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    if (cells[x, y].IsMine == true &&
                        cells[x, y].CellState != CellState.Flagged)
                        FlagCell(x, y);
                }
            }
        }

        void handleRevelaing(int x, int y)
        {
            int noOfMines = countMinesAroundCell(x, y);

            // A zero-count cell opens its whole connected empty region plus the numbered border
            // around it; any other value reveals just this cell.
            if (noOfMines == 0)
            {
                recursiveReveal(x, y, 0);
                revealCells();
            }
            else
                cells[x,y].Reveal(noOfMines);
        }

        void revealCells()
        {
            float delay = 0;
            
            // Total spread is 20 ms per cell, capped at 800 ms, then divided by the count. For
            // example 10 cells spread over 200 ms gives 20 ms each, and 100 cells spread over 800
            // ms gives 8 ms each.
            float timeToAnimateOver = 200 * Math.Min(0.1f * cellstoReveal.Count, 4) / cellstoReveal.Count;
            cellstoReveal.Sort(new CellComparer()); //Sorts for the expanding look

            for (int i = 0; i < cellstoReveal.Count; i++)
            {
                Cell cell = cellstoReveal[i];
                // Revealing clears flags and question marks inside an opened empty region as well.
                if (cell.CellState == CellState.Hidden || 
                    cell.CellState == CellState.Flagged ||
                    cell.CellState == CellState.QuestionMarked)
                    cell.Reveal(countMinesAroundCell(cell), delay += timeToAnimateOver);
            }

            // The list is shared with recursiveReveal, so it has to be empty before the next flood
            // fill.
            cellstoReveal.Clear();
        }

        public void ForceFlagRecount()
        {
            // Recomputed from scratch every frame, so the counter cannot drift from the flags
            // actually on the board.
            flagsLeft = NoOfMines;

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    if(cells[x, y].CellState == CellState.Flagged)
                        flagsLeft -= 1;
                }
            }
        }
        void recursiveReveal(int x, int y, int depth)
        {
            // The limit caps the total number of recursive calls made from this cell, since depth
            // is increased in place across the loop. This keeps the call stack bounded on very
            // large empty regions.
            if (depth >= 1000)
                return;

            int minesAround = countMinesAroundCell(x, y);

            // Inserting at a random index scrambles the order, but revealCells sorts the list
            // again anyway. With an empty list the upper bound is -1.
            cellstoReveal.Insert(Rand.NextInt(0, cellstoReveal.Count-1), cells[x, y]);

            if (minesAround == 0)
            {
                for (int j = x - 1; j < x + 2; j++)
                {
                    for (int k = y - 1; k < y + 2; k++)
                    {
                        if (j >= 0 && j < width &&
                            k >= 0 && k < height &&
                            !cellstoReveal.Contains(cells[j,k]))
                        {
                            recursiveReveal(j, k, depth += 1);
                        }
                    }
                }
            }
        }

        bool checkForMine(int x, int y)
        {            
            if (cells[x, y].IsMine == true)
            {
                // First-reveal grace: the mine moves to another hidden cell, so the total mine
                // count stays the same.
                if (this.firstMine == true)
                {
                    // placeMine may pick a neighbour of this cell, so this cell's count can be
                    // non-zero afterwards.
                    placeMine();
                    cells[x, y].IsMine = false;
                    return false;
                }

                else
                {
                    if (!UsingBomb)
                        cells[x, y].Reveal(9);
                    return true;
                }
            }
            return false;
        }

        public void FlagCell()
        {
            FlagCell(activeCellX, activeCellY);
        }

        public void FlagCell(int x, int y)
        {
            if (cells[x, y].CellState == CellState.Flagged)
            {
                XAudioEngine.PlaySoundEffect("Flag");
                cells[x, y].HideCell();
                flagsLeft += 1;
            }
               

            else if (flagsLeft > 0 && (cells[x, y].CellState == CellState.Hidden || cells[x, y].CellState == CellState.QuestionMarked))
            {
                XAudioEngine.PlaySoundEffect("Flag");
                cells[x, y].Flag();
                flagsLeft -= 1;
            }
        }

        public void QuestionCell()
        {
            QuestionCell(activeCellX, activeCellY);
        }

        public void QuestionCell(int x, int y)
        {
            // Turning a flag into a question mark gives the flag back to the budget.
            if (cells[x, y].CellState == CellState.Flagged)
            {
                flagsLeft += 1;
                XAudioEngine.PlaySoundEffect("Flag");
            }
                

            // Question marks toggle: a second press hides the cell again.
            if (cells[x, y].CellState == CellState.QuestionMarked)
            {
                XAudioEngine.PlaySoundEffect("Flag");
                cells[x, y].HideCell();
                return;
            }

            cells[x, y].QuestionMark();
        }

        /// <summary>
        /// Checks the cells surrounding the selected cell and calculates if any of them
        /// are mines. If so then then noOfMines is added by one.
        /// </summary>
        /// <param name="y">The Y index of the selected cell to be checked</param>
        /// <param name="x">The X index of the selected cell to be checked</param>
        /// <returns>How many mines surround the cell that has been checked</returns>
        int countMinesAroundCell(int x, int y)
        {
            int minesAround = 0;

            // Scans the 3x3 block around the cell and skips spots off the board; the cell itself
            // is included, but it is never a mine when this is called from a reveal.
            for (int j = x - 1; j < x + 2; j++) {
                 for (int k = y - 1; k < y + 2; k++)
                 {
                     if (j >= 0 && j < width &&
                         k >= 0 && k < height && 
                         cells[j, k].IsMine)
                            minesAround += 1;                    
                    
                 }
            }

            return minesAround;
        }

        /// <summary>
        /// Finds a board location for the passed in cell and then counts the mines around it.
        /// If the cell isn't found in the array of cells, it returns 0
        /// </summary>
        int countMinesAroundCell(Cell cell)
        {
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    // Linear search over the board by reference; returns 0 for a cell that is not
                    // on this board.
                    if (cells[x, y] == cell)
                        return countMinesAroundCell(x, y);
                }
            }

            return 0;
        }

        /// <summary>
        /// Causes every mine to go off. They will go off in random order, spread
        /// over two seconds.
        /// </summary>
        public void DetonateAllMines()
        {
            List<Cell> minesToDetonate = new List<Cell>();

            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    if (cells[x, y].IsMine)
                        minesToDetonate.Add(cells[x, y]);
                }
             }

            List<Cell> detonationOrder = new List<Cell>();
            // Throws when the board has no mines, because index 0 would not exist.
            detonationOrder.Add(minesToDetonate[0]);
            minesToDetonate.RemoveAt(0);
            foreach (Cell cell in minesToDetonate)
            {
                // Builds a random shuffle by inserting each mine at a random position.
                detonationOrder.Insert(Rand.NextInt(0, detonationOrder.Count), cell);
            }

            minesToDetonate.Clear();

            // Spreads the blasts evenly over 2000 ms; 40 mines go off 50 ms apart.
            float timeToAnimateOver = 2000f / detonationOrder.Count;
            float delay = 0;
            foreach(Cell cell in detonationOrder)
            {
                cell.ShowMineAfterDetination = true;
                cell.Reveal(countMinesAroundCell(cell), delay+=timeToAnimateOver);
            }
            // Vibration lasts 1000 ms at 30% strength on both motors.
            XInput.VibrateController(XInput.ActiveIndex, 1000, 0.30f, 0.30f);
            XAudioEngine.PlaySoundEffect("Asplode");
        }

        /// <summary>
        /// Goes through the array of cells and tries to find the passed in
        /// cell and returns whether or not it was found. An out parameter is
        /// passed into the method to aid in returning the location of the cell.
        /// The location still returns 0, 0 if the cell isn't found for some reason.
        /// </summary>
        /// <param name="cell">The cell to look for</param>
        /// <param name="x">The output X location of the cell</param>
        /// <param name="y">The output Y location of the cell</param>
        /// <returns>Whether or not the cell was found in the cell array</returns>
        public bool GetCellLocation(Cell cell, out int x, out int y)
        {
            for (int cy = 0; cy < height; cy++)
            {
                for (int cx = 0; cx < width; cx++)
                {
                    if (cells[cx, cy] == cell)
                    {
                        x = cx;
                        y = cy;
                        return true;
                    }
                }
            }
            x = 0;
            y = 0;

            return false;
        }

        /// <summary>
        /// If the passed in coordinate is OUTSIDE the cell array, it sets the active cell
        /// to be the previously active cell.
        /// </summary>
        /// <param name="x">The x-coordinate of the cell to set the active cell to</param>
        /// <param name="y">The y-coordinate of the cell to set the active cell to</param>
        public void SetActiveCell(int x, int y) 
        {
            int prevX = activeCellX;
            int prevY = activeCellY;
            // Each axis is clamped on its own, so a diagonal move that goes off one edge still
            // moves along the other axis.
            if (x >= 0 && x < width)
                activeCellX = x;
            if (y >= 0 && y < height)
                activeCellY = y;

            // The move sound plays only when the cursor actually moved.
            if (activeCellX != prevX || activeCellY != prevY)
                XAudioEngine.PlaySoundEffect("CellMove", 0.5f);
        }

        /// <summary>
        /// Moves the active cell one cell "up" if it is valid - calls SetActiveCell
        /// </summary>
        public void MoveActiveCellUp() { SetActiveCell(activeCellX, activeCellY - 1); }
        /// <summary>
        /// Moves the active cell one cell "down" if it is valid - calls SetActiveCell
        /// </summary>
        public void MoveActiveCellDown() { SetActiveCell(activeCellX, activeCellY + 1); }
        /// <summary>
        /// Moves the active cell one cell "right" if it is valid - calls SetActiveCell
        /// </summary>
        public void MoveActiveCellRight() { SetActiveCell(activeCellX + 1, activeCellY); }
        /// <summary>
        /// Moves the active cell one cell "left" if it is valid - calls SetActiveCell
        /// </summary>
        public void MoveActiveCellLeft() { SetActiveCell(activeCellX - 1, activeCellY); }

        /// <summary>
        /// Updates everything IN the board
        /// </summary>
        /// <param name="dT">Milliseconds per Update</param>
        public void Update(float dT)
        {
            {
                particles.Update(dT);
                // Order matters: flags are recounted before the only-mines check, which adds flags
                // of its own.
                this.ForceFlagRecount();
                this.CheckForOnlyMinesLeft();
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        // Only animating cells are updated, which keeps the per-frame cost down on
                        // large boards.
                        if (cells[x, y].Revealing)
                            cells[x, y].Update(dT);
                    }
                }
            }
        }

        int distanceFromCursor(int x, int y) 
        {
            return Math.Abs(activeCellX - x) + Math.Abs(activeCellY - y);
        }

        int distanceFromCursor(Cell cell)
        {
            int x, y;
            GetCellLocation(cell, out x, out y);
            return distanceFromCursor(x, y);
        }

        float directDistanceFromCursor(int x, int y)
        {
            return (cells[x, y].Position - cells[x, y].Position).Length();
        }

        /// <summary>
        /// Gets the world location of the current active cell
        /// </summary>
        /// <returns>A 2d Vector with the world location</returns>
        public Vector2 CursorPos() { return cells[this.activeCellX, this.activeCellY].Position; }

        public bool AllMinesFlagged()
        {
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    if (cells[x, y].IsMine && cells[x, y].CellState != CellState.Flagged)
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Renders every cell in the minefield, and the active cell, ONLY if
        /// they are within the camera array
        /// </summary>
        /// <param name="batch">The current spriteBatch</param>
        /// <param name="cam">The current camera object</param>
        public void Render(SpriteBatch batch, XCamera2D cam)
        { 
            Rectangle camRect = cam.GetBoundingRect(); // should optimise quite a bit...
            Rectangle sourceRect = new Rectangle(0, 0, (int)CellSize.X, (int)CellSize.Y);

            // Culls to the cells under the camera, widened by one cell on each side and clamped to
            // the board. This assumes the board starts at world origin, since Position is ignored
            // here.
            int minX = (int)MathHelper.Clamp((float)Math.Floor(camRect.Left / CellSize.X - 1), 0, width);
            int maxX = (int)MathHelper.Clamp((float)Math.Ceiling(camRect.Right / CellSize.X + 1), 0, width);
            int minY = (int)MathHelper.Clamp((float)Math.Floor(camRect.Top / CellSize.Y - 1), 0, height);
            int maxY = (int)MathHelper.Clamp((float)Math.Ceiling(camRect.Bottom / CellSize.Y + 1), 0, height);

            for (int y = minY; y < maxY; y++)
            {
                for (int x = minX; x < maxX; x++)
                {
                    Cell cell = cells[x, y];
                    int dist = Math.Abs(activeCellX - x) + Math.Abs(activeCellY - y);
                    bool usingBomb = dist <= cursorSize;

                    // Cells in the bomb area are enlarged, biggest at the cursor: 1.5 at distance
                    // 0, 1.3 at distance 2.
                    float scale = (usingBomb) ? 1.5f - (dist * 0.1f) : cell.Scale;
                    // Bomb-area cells get near-zero depth so they draw over their neighbours.
                    // Overlays use depth minus 0.00001 so they sit just in front of their tile.
                    float depth = (usingBomb) ? 0.001f * (dist + 1) : 1f - (cell.Scale * 0.1f);

                    XTexture2D tex;
                    if (cell.CellState == CellState.Revealed)
                    {
                        tex = XTextureManager.GetXTex2d("RevealedTile");
                        // The revealed sheet has 10 frames in one row, matching the 1x10 load in
                        // ThemeChanger, and Value picks the column. Values 0 to 8 are mine counts
                        // and 9 is an exploded mine.
                        sourceRect.X = (int)(CellSize.X * cell.Value);
                    }
                    else
                    {
                        tex = XTextureManager.GetXTex2d("HiddenTile");
                        sourceRect.X = 0;   
                    }

                    batch.Draw(tex.Tex, cell.Position, sourceRect, Color.White, 0, HalfCellSize, scale, SpriteEffects.None, 
                        depth);
                    tex = null;


                    if (cell.CellState == CellState.Flagged)
                        tex = XTextureManager.GetXTex2d("Flag");

                    else if (cell.CellState == CellState.QuestionMarked)
                        tex = XTextureManager.GetXTex2d("Questionmark");

                    // A mine image replaces any flag or question mark when mines are shown or the
                    // mine has detonated.
                    if (cell.IsMine)
                        if (this.ShowMines || cell.Detonated)
                            tex = XTextureManager.GetXTex2d("Mine");

                    if (tex != null)
                        batch.Draw(tex.Tex, cell.Position, null, Color.White, 0, HalfCellSize, scale, SpriteEffects.None,
                            depth - 0.00001f);
                }
            }

            batch.Draw(XTextureManager.GetTex2d("Cursor"),
                cells[activeCellX, activeCellY].Position,
                null,
                Color.White,
                0.0f,
                new Vector2(40, 40),
                1,
                SpriteEffects.None,
                0);

            particles.Draw(batch);
        }
    }
}
