/*
 * Groups a game type name, a won flag, a flag count, a time and a replay flag into one value type.
 */
using Xframework2;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace XNAMinesweeper.GameScreens
{
    struct GameStats
    {
        public string GameType;
        public bool Won;
        public int FlagsLeft;
        public float Time;
        public bool PlayingReplay;
    }
}
