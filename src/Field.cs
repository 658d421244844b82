using UnityEngine;

/// <summary>
/// The board grid. Columns are centred on x; row 0 is at the top and rows grow downward, so row -1
/// is the spawn row above the board.
/// </summary>
public static class Field
{
    private static float x;
    private static float topY;
    private static float cellWidth;
    private static float cellHeight;
    private static float stepX;
    private static float stepY;

    public static int Row { get; private set; }
    public static int Cols { get; private set; }

    /// <summary>
    /// Distance between the centres of two neighbouring cells.
    /// </summary>
    public static float CellWidth
    {
        get { return stepX; }
    }

    public static void Set(float x, float topY, int rows, int cols, float offsetX, float offsetY, float cellWidth, float cellHeight)
    {
        Field.x = x;
        Field.topY = topY;
        Row = rows;
        Cols = cols;
        Field.cellWidth = cellWidth;
        Field.cellHeight = cellHeight;
        stepX = cellWidth + offsetX;
        stepY = cellHeight + offsetY;
    }

    public static Vector2 FieldToWorldPos(int col, int row)
    {
        return new Vector2(x + (col - (Cols - 1) / 2f) * stepX, topY - row * stepY);
    }

    /// <summary>
    /// The inverse of FieldToWorldPos, in fractional cells.
    /// </summary>
    public static Vector2 WorldToFieldPos(Vector2 pos)
    {
        return new Vector2((pos.x - x) / stepX + (Cols - 1) / 2f, (topY - pos.y) / stepY);
    }

    /// <summary>
    /// The collider on those layers at the centre of the cell, or null.
    /// </summary>
    public static Collider2D ObjectFromFieldPos(int col, int row, LayerMask mask)
    {
        return Physics2D.OverlapPoint(FieldToWorldPos(col, row), mask);
    }

    /// <summary>
    /// The four corners of every cell: top left, top right, bottom left, bottom right.
    /// </summary>
    public static Vector2[,] GetFieldDrawPoints()
    {
        var points = new Vector2[Row * Cols, 4];
        for (int r = 0; r < Row; r++)
        {
            for (int c = 0; c < Cols; c++)
            {
                Vector2 centre = FieldToWorldPos(c, r);
                int i = r * Cols + c;
                points[i, 0] = centre + new Vector2(-cellWidth, cellHeight) / 2;
                points[i, 1] = centre + new Vector2(cellWidth, cellHeight) / 2;
                points[i, 2] = centre + new Vector2(-cellWidth, -cellHeight) / 2;
                points[i, 3] = centre + new Vector2(cellWidth, -cellHeight) / 2;
            }
        }
        return points;
    }
}
