using UnityEngine;

public class Grid : MonoBehaviour
{
    public static int w = 10;
    public static int h = 20;
    // set grid for blocks to be able to check if grid is occupied
    public static Transform[,] grid = new Transform[w, h];

    // round the block 
    public static Vector2 RoundVector2(Vector2 v)
    {
        // Fractional positions from moves and rotations are mapped to whole grid cells.
        return new Vector2(Mathf.Round(v.x), Mathf.Round(v.y));
    }

    // to check if the current position is inside the border
    public static bool InsideBorder(Vector2 pos)
    {
        return ((int)pos.x >= 0 && (int)pos.x < w && (int)pos.y >= 0);
    }

    public static bool IsRowFull(int y)
    {
        for (int x = 0; x < w; x++)
        {
            if (grid[x, y] == null)
            {
                return false;
            }
        }
        // Checking a full row also adds score, fallSpeed * 10 per call, so call this only when the
        // row is about to be cleared.
        GUIManager.Score.Set(GUIManager.Score.Get() + Groups.fallSpeed * 10);
        return true;
    }

    // delete the full row
    public static void DeleteRow(int y)
    {
        // Only called after IsRowFull, so every cell here is occupied.
        for (int x = 0; x < w; x++)
        {
            Destroy(grid[x, y].gameObject);
            grid[x, y] = null;
        }
    }

    /// <summary>
    /// Moves row y down into row y - 1, so y must be at least 1.
    /// </summary>
    public static void DecreaseRow(int y)
    {
        for (int x = 0; x < w; x++)
        {
            if (grid[x, y] != null)
            {
                grid[x, y - 1] = grid[x, y];
                grid[x, y] = null;

                grid[x, y - 1].position += new Vector3(0, -1, 0);
            }
        }
    }

    // loop until we reach the height of the row where the full row is 
    public static void DecreaseRowsAbove(int y)
    {
        for (int i = y; i < h; i++)
        {
            DecreaseRow(i);
        }
    }

    public static void DeleteFullRows()
    {
        int y = 0;
        while (y < h)
        {
            // y is not advanced after a clear, because the rows above have dropped into y and must
            // be checked again.
            if (IsRowFull(y))
            {
                DeleteRow(y);
                DecreaseRowsAbove(y + 1);
            }
            else
            {
                y++;
            }
        }
    }
}
