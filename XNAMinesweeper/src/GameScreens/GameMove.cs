/*
 * Stores one player move as a small value type: an X and Y position together with the gamepad
 * button that was pressed there. All three values are set by the constructor.
 */
using Xframework2;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace XNAMinesweeper.GameScreens
{
    struct GameMove
    {
        public int XPos;
        public int YPos;
        public Buttons ButtonPressed;

        public GameMove(int xPos, int yPos, Buttons button)
        {
            XPos = xPos;
            YPos = yPos;
            ButtonPressed = button;
        }
    }
}
