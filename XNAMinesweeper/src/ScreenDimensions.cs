namespace XNAMinesweeper
{
    /// <summary>
    /// Size of the back buffer that Game1 sets, for screens laid out around its centre.
    /// </summary>
    static class ScreenDimensions
    {
        public const int X = 1280;
        public const int Y = 720;
    }
}
