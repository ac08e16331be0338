using System;

/// <summary>
/// Editor helpers: which cells a tower may stand on, and shaping painted Road and Ground cells by
/// their neighbours.
/// </summary>
public static class LevelAutoComplete
{
    // Side bits in counter-clockwise order, so a quarter turn moves each bit to the next one.
    private const int Right = 1, Up = 2, Left = 4, Down = 8;

    // Unrotated pieces: the road corner joins Right and Down; the ground corner rounds the corner
    // between Up and Left; the double corner rounds both upper corners (Left, Up and Right empty).
    // Entry i is the piece LevelBuilder2d turns by i * 90 degrees counter-clockwise.
    private static readonly BlockType[] RoadCorners = { BlockType.RoadCornerC, BlockType.RoadCornerB,
                                                        BlockType.RoadCornerMinus, BlockType.RoadCornerPlus };
    private static readonly BlockType[] GroundCorners = { BlockType.GroundCornerC, BlockType.GroundCornerA,
                                                          BlockType.GroundCornerD, BlockType.GroundCornerB };
    private static readonly BlockType[] GroundDoubleCorners = { BlockType.GroundDCornerC, BlockType.GroundDCornerA,
                                                                BlockType.GroundDCornerD, BlockType.GroundDCornerB };

    public static bool IsPlaceToBuild(int code)
    {
        switch ((BlockType)code)
        {
            case BlockType.Ground:
            case BlockType.GroundCornerA:
            case BlockType.GroundCornerB:
            case BlockType.GroundCornerC:
            case BlockType.GroundCornerD:
            case BlockType.GroundDCornerA:
            case BlockType.GroundDCornerB:
            case BlockType.GroundDCornerC:
            case BlockType.GroundDCornerD:
            case BlockType.GroundComplexCorner:
            case BlockType.DecorationGreen:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Changes the field in place and returns it. Cells outside the field count as empty. Road
    /// and empty cells stay road and empty, so the order of the changes doesn't matter.
    /// </summary>
    public static LevelData.CellsRow[] AutoComplete(LevelData.CellsRow[] field)
    {
        for (int row = 0; row < field.Length; row++)
        {
            for (int column = 0; column < field[row].cells.Length; column++)
            {
                if (field[row].cells[column] == (int)BlockType.Road)
                {
                    field[row].cells[column] = (int)RoadPiece(Sides(field, row, column, IsRoad));
                }
                else if (field[row].cells[column] == (int)BlockType.Ground)
                {
                    field[row].cells[column] = (int)GroundPiece(Sides(field, row, column, code => code == 0));
                }
            }
        }
        return field;
    }

    private static BlockType RoadPiece(int roads)
    {
        switch (roads)
        {
            case Up:
            case Down:
            case Up | Down:
                return BlockType.RoadY;
            case Right | Up:
            case Up | Left:
            case Left | Down:
            case Down | Right:
                return Turned(RoadCorners, Right | Down, roads);
        }
        return BlockType.Road;
    }

    private static BlockType GroundPiece(int empty)
    {
        switch (empty)
        {
            case Right | Up:
            case Up | Left:
            case Left | Down:
            case Down | Right:
                return Turned(GroundCorners, Up | Left, empty);
            case Right | Up | Left:
            case Up | Left | Down:
            case Left | Down | Right:
            case Down | Right | Up:
                return Turned(GroundDoubleCorners, Left | Up | Right, empty);
            case Right | Up | Left | Down:
                return BlockType.GroundComplexCorner;
        }
        return BlockType.Ground;
    }

    private static BlockType Turned(BlockType[] pieces, int unrotatedSides, int sides)
    {
        int i = 0;
        while (unrotatedSides != sides)
        {
            unrotatedSides = ((unrotatedSides << 1) | (unrotatedSides >> 3)) & 15;
            i++;
        }
        return pieces[i];
    }

    private static int Sides(LevelData.CellsRow[] field, int row, int column, Func<int, bool> test)
    {
        int sides = 0;
        if (test(Code(field, row, column + 1))) sides |= Right;
        if (test(Code(field, row - 1, column))) sides |= Up;
        if (test(Code(field, row, column - 1))) sides |= Left;
        if (test(Code(field, row + 1, column))) sides |= Down;
        return sides;
    }

    private static int Code(LevelData.CellsRow[] field, int row, int column)
    {
        if (row < 0 || row >= field.Length || column < 0 || column >= field[row].cells.Length)
            return 0;
        return field[row].cells[column];
    }

    private static bool IsRoad(int code)
    {
        switch ((BlockType)code)
        {
            case BlockType.Road:
            case BlockType.RoadUnlocked:
            case BlockType.RoadY:
            case BlockType.RoadCornerPlus:
            case BlockType.RoadCornerMinus:
            case BlockType.RoadCornerC:
            case BlockType.RoadCornerB:
            case BlockType.Road10:
            case BlockType.Road11:
            case BlockType.Road12:
            case BlockType.Road13:
            case BlockType.Road20:
                return true;
        }
        return false;
    }
}
