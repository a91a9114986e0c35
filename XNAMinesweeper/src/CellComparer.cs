/*
 * Orders cells by Value descending, so higher counts and mines (Value 9) sort first; equal values
 * compare as 0.
 */
using System.Collections.Generic;

namespace XNAMinesweeper
{
    class CellComparer : IComparer<Cell>
    {
        public int Compare(Cell x, Cell y)
        {
            int toRet = 0;
            
            if (x.Value < y.Value)
                toRet = 1;
            else if (x.Value > y.Value)
                toRet = -1;
            
            return toRet;
        }
    }
}
