using UnityEngine;

public class Groups : MonoBehaviour
{
    /// <summary>
    /// Static and shared by every block; Grid reads it when scoring cleared rows.
    /// </summary>
    public static float fallSpeed = 1;
    private float initSpeed = 2;
    private float speedIncrease = 0.1f;
    private float lastFall;
    // from the middle of the spawner
    private float spawnX;
    private float spawnY;
    private GUIManager gui;

    // Start is called before the first frame update
    private void Start()
    {
        // The field initialisers are always replaced here by the current settings.
        initSpeed = GameManager.InitialSpeed.Get();
        speedIncrease = GameManager.SpeedIncrease.Get();
        Vector2 middle = Grid.RoundVector2(GameObject.Find("Spawner").transform.position);
        spawnX = middle.x;
        spawnY = middle.y;
        gui = GameObject.Find("Canvas").GetComponent<GUIManager>();
        if (!IsValidGridPos())
        {
            GameOver();
            enabled = false;
        }
        // the speed of block increase through time
        fallSpeed = initSpeed + GUIManager.Score.Get() * speedIncrease / 100;
        // Each spawned block adds one point.
        GUIManager.Score.Set(GUIManager.Score.Get() + 1);
    }

    // when the blocks stacked to the top, display the game over page
    private void GameOver()
    {
        gui.GameOver();
    }

    // Update is called once per frame
    private void Update()
    {
        // While paused only Escape is read, and the return keeps the same key press from pausing
        // again in this frame.
        if (gui.isPause)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
                gui.Continue();
            return;
        }
        if (Input.GetKeyDown(KeyCode.Escape))
            gui.Pause();

        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            // move the block left
            transform.position += new Vector3(-1, 0, 0);
            if (IsValidGridPos())
            {
                UpdateGrid();
            }
            else
            {
                // Each move, rotation and fall is tried first, then undone if the new cells are
                // outside the border or taken.
                transform.position += new Vector3(1, 0, 0);
            }
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow))
        {

            // move the block right
            transform.position += new Vector3(1, 0, 0);
            if (IsValidGridPos())
            {
                UpdateGrid();
            }
            else
            {
                transform.position += new Vector3(-1, 0, 0);
            }
        }
        else if (Input.GetKeyDown(KeyCode.UpArrow))
        {

            // rotate
            transform.Rotate(0, 0, -90);
            if (IsValidGridPos())
            {
                UpdateGrid();
            }
            else
            {
                transform.Rotate(0, 0, 90);
            }
        }
        else if (Input.GetKeyDown(KeyCode.DownArrow) || (Time.time - lastFall) >= (1 / fallSpeed))
        {
            // fall
            transform.position += new Vector3(0, -1, 0);
            if (IsValidGridPos())
            {
                UpdateGrid();
            }
            else
            {
                // The block has landed: step back up and record its final cells before rows are
                // cleared.
                transform.position += new Vector3(0, 1, 0);
                UpdateGrid();
                // after the block can no longer fall
                Grid.DeleteFullRows();
                // If the spawn cell is still taken after clearing, the next block has no room, so
                // the game ends.
                if (Grid.grid[(int)spawnX, (int)spawnY] != null)
                {
                    GameOver();
                    enabled = false;
                    return;
                }
                FindObjectOfType<Spawner>().SpawnNext();
                // Disabling this script stops the landed block from reacting to input or falling;
                // only the newly spawned block moves.
                enabled = false;
            }
            // the next automatic fall is timed from now
            lastFall = Time.time;
        }
    }

    bool IsValidGridPos()
    {
        foreach (Transform child in transform)
        {
            // get the block map to grid, to check whether it's valid
            Vector2 v = Grid.RoundVector2(child.position);

            if (!Grid.InsideBorder(v))
            {
                return false;
            }

            // Cells held by this block's own children do not count as collisions.
            if ((Grid.grid[(int)v.x, (int)v.y] != null) && (Grid.grid[(int)v.x, (int)v.y].parent != transform))
            {
                return false;
            }
        }
        return true;
    }

    // write this block's cells into the grid
    void UpdateGrid()
    {
        // loop to find ourself and set it to null
        for (int y = 0; y < Grid.h; y++)
        {
            // Old cells must be cleared before new ones are written, or stale entries from the
            // previous position would remain.
            for (int x = 0; x < Grid.w; x++)
            {
                if ((Grid.grid[x, y] != null) && Grid.grid[x, y].parent == transform)
                {
                    Grid.grid[x, y] = null;
                }
            }
        }

        // opposite, find every child of parent and set it based on our grid
        foreach (Transform child in transform)
        {
            Vector2 v = Grid.RoundVector2(child.position);
            Grid.grid[(int)v.x, (int)v.y] = child;
        }
    }
}
