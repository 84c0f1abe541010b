/*
 * Orders hexagon blocks by ascending BlockLevel, so a sort puts lower levels first; equal levels
 * compare as equal.
 */
using System.Collections;
using System.Collections.Generic;

public class HexagonBlockComparer : IComparer<HexagonBlock>
{
    int IComparer<HexagonBlock>.Compare(HexagonBlock x, HexagonBlock y)
    {
        if (x.BlockLevel > y.BlockLevel)
        {
            return 1;
        }
        else if (x.BlockLevel < y.BlockLevel)
        {
            return -1;
        }
        else
        {
            return 0;
        }
    }
}
