/*
 * Models one minesweeper board square: whether it holds a mine, its marker state (hidden, flagged,
 * question-marked, revealed), its neighbour count and its screen rectangle. Reveal only records
 * the count and a delay, and Update counts that delay down with the frame time before revealCell
 * switches the state, starts the 1.5 pop scale, emits particles and plays a sound. Reading Scale
 * then eases the pop back toward 1 on each access. ResetCell clears everything but position and
 * bounds, so one Cell can be reused across games.
 */
using Microsoft.Xna.Framework;
using Xframework2;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace XNAMinesweeper
{
    enum CellState
    {
        Hidden,
        Flagged,
        QuestionMarked,
        Revealed
    }

    class Cell
    {
        private Rectangle boundingRect;

        public Rectangle BoundingRect
        {
            get { return boundingRect; }
        }

        private float scale = 1;

        public float Scale
        {
            get
            {
                // Each read moves scale 5% of the way to 1, so it shrinks only as often as it is
                // read: 1.5 becomes 1.475.
                scale = MathHelper.Lerp(scale, 1, 0.05f);
                return scale;
            }
        }

        public Vector2 Position = Vector2.Zero;
        public bool IsMine = false;

        private bool detonated = false;

        public bool Detonated
        {
            get { return detonated; }
        }

        private CellState cellState = CellState.Hidden;

        public CellState CellState
        {
            get { return cellState; }
        }

        public bool ShowMineAfterDetination = false;

        private RevealParticleSystem particles;

        private int value = 0;

        public int Value
        {
            get { return value; }
        }

        public bool Revealing = false;

        private float timeToReveal = 0;

        public bool GoingToReveal
        {
            get { return Revealing; }
        }

        public Cell(RevealParticleSystem particles, Vector2 position, Vector2 CellSize) 
        {
            this.particles = particles;
            Position = position;
            Vector2 offset = CellSize * 0.5f;
            // Position is the cell centre, so the rectangle starts half a cell up and left: centre
            // (100,100), size 32 gives (84,84,32,32).
            boundingRect = new Rectangle((int)(Position.X - offset.X), (int)(Position.Y - offset.Y), (int)CellSize.X, (int)CellSize.Y);
        }

        public void ResetCell()
        {
            IsMine = false;
            cellState = CellState.Hidden;
            Revealing = false;
            ShowMineAfterDetination = false;
            detonated = false;
            value = 0;
        }

        public void HideCell()
        {
            cellState = CellState.Hidden;
        }

        public void Flag()
        {
            if (cellState != CellState.Revealed)
                cellState = CellState.Flagged;
        }

        public void QuestionMark()
        {
            if (cellState != CellState.Revealed)
            {
                XAudioEngine.PlaySoundEffect("Flag");
                cellState = CellState.QuestionMarked;
            }
        }

        private void revealCell()
        {
            cellState = CellState.Revealed;
            scale = 1.5f;
            Revealing = false;
            // Only a cell marked with ShowMineAfterDetination counts as detonated once revealed.
            detonated = ShowMineAfterDetination;
            particles.AddParticles(Position);
            XAudioEngine.PlaySoundEffect("Reveal");
        }

        public void Reveal(int minesAround, float timeToReveal)
        {
            // Hidden cells always qualify, but a flag or question mark is skipped if the cell is a
            // mine, so marked mines stay covered.
            if (cellState == CellState.Hidden || ((cellState == CellState.QuestionMarked || cellState == CellState.Flagged) && !IsMine))
            {
                value = minesAround;
                if (IsMine)
                    value = 9;

                this.timeToReveal = timeToReveal;
                Revealing = true;
            }
        }

        public void Reveal(int minesAround)
        {
            Reveal(minesAround, 0);
        }

        public void Update(float dT)
        {
            // The delay drops by dT on every call and the reveal runs when it reaches zero or
            // below: 0.25 with dT 0.1 gives 0.15, 0.05, -0.05, so it fires on the third call.
            if ((timeToReveal = timeToReveal - dT) <= 0.0f)
                revealCell();
        }
    }
}
