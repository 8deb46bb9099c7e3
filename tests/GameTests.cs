/*
 * Drives the game through Host just as typed lines do, then checks the printed screen or the
 * objects themselves. The constructor clears the static score, speeds, difficulty, grid and
 * records, then opens the Menu, whose load destroys whatever the last test left. Helpers read
 * lines of Host.Screen, find the one falling group and its rounded cells, and put blocks straight
 * into Grid.grid to build a field. Each Fact plays one scenario: landing, moving, clearing rows,
 * timing, pausing, game over, settings or the high score table.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The game's state is static, as in the engine, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// This is the exact line Screen prints for the Message Text while GameOver is active.
    /// </summary>
    const string GameOver = "Canvas/GameOver/Message: Game over: R restarts, Escape goes to the menu";

    // Each test starts as a new run of the program does: defaults, no records, the Menu open.
    public GameTests()
    {
        GUIManager.Score.Set(0);
        GameManager.InitialSpeed.Reset();
        GameManager.SpeedIncrease.Reset();
        Settings.nowDiff = 0;
        Array.Clear(Grid.grid);
        foreach (string records in new[] { "highScore", "timeUsage", "difficulty" })
        {
            // The three record arrays are private static fields of HighScore.Score, and
            // Array.Clear sets every entry to its default.
            Array.Clear((Array)typeof(HighScore.Score).GetField(records, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null));
        }
        Host.Open("Menu");
    }

    static void Do(params string[] lines)
    {
        foreach (string line in lines)
        {
            Host.Do(line);
        }
    }

    static string[] Lines => Host.Screen().Split(Environment.NewLine);

    // True when the screen shows this whole line.
    static bool Shows(string line) => Lines.Contains(line);

    // What the screen shows for this name, as "name: value".
    static string Shown(string name) => Lines.First(l => l.StartsWith(name + ": ")).Substring(name.Length + 2);

    /// <summary>
    /// Single throws unless exactly one Groups is enabled. Shapes waiting under the inactive Shapes
    /// object are not found at all.
    /// </summary>
    static Groups Falling => Object.FindObjectsOfType<Groups>().Single(g => g.enabled);

    static Vector2[] Blocks(Groups group) => group.transform.Cast<Transform>().Select(t => Grid.RoundVector2(t.position)).ToArray();

    /// <summary>
    /// The cells are sorted as strings, so two groups on the same cells compare equal whatever the
    /// order of their children.
    /// </summary>
    static string Cells(Groups group) => string.Join(" ", Blocks(group).Select(v => v.x + "," + v.y).OrderBy(c => c));

    static int Bottom(Groups group) => (int)Blocks(group).Min(v => v.y);

    static int Left(Groups group) => (int)Blocks(group).Min(v => v.x);

    static void Land(Groups group)
    {
        // This presses at most 25 times and stops as soon as the group is disabled, which the
        // tests take as landed.
        for (int i = 0; i < 25 && group.enabled; i++)
        {
            Do("DownArrow");
        }
    }

    static void PlayToGameOver()
    {
        // There are up to 400 presses, and the assert fails the test if the game over line never
        // appears.
        for (int i = 0; i < 400 && !Shows(GameOver); i++)
        {
            Do("DownArrow");
        }
        Assert.True(Shows(GameOver));
    }

    static Transform Put(int x, int y)
    {
        // The block lives in the current scene, so Screen draws it and the next scene load
        // destroys it. The test keeps the Transform to check it later.
        Transform block = new GameObject("Block").transform;
        block.position = new Vector3(x, y, 0);
        return Grid.grid[x, y] = block;
    }

    static string Column(string column)
    {
        // Empty Texts leave bare spaces, so three filled rows read "0080 0050 0050  ".
        return string.Join(" ", Enumerable.Range(0, 5)
            .Select(i => GameObject.Find("Canvas/HighScore/" + column + "/" + i).GetComponent<Text>().text));
    }

    [Fact]
    public void FirstBlockLandsThenTheNextFallsAndScoreRises()
    {
        Do("GameStart", "1");
        Groups first = Falling;
        Land(first);
        Assert.False(first.enabled);
        Assert.Equal(0, Bottom(first));
        Assert.NotSame(first, Falling);
        Assert.True(Shows("Canvas/Score: 0002"));
    }

    [Fact]
    public void MenuButtonsOpenTheirScenesAndQuitEnds()
    {
        Do("Settings");
        Assert.True(Shows("== Settings"));
        Do("BackToMenu", "HighScore");
        Assert.True(Shows("== HighScore"));
        Do("BackToMenu", "GameStart");
        Assert.True(Shows("== MainGame"));
        Do("Escape", "BackToMenu");
        Assert.True(Shows("== Menu"));
        Do("Quit");
        Assert.True(Application.hasQuit);
    }

    [Fact]
    public void BlockFallsMovesTurnsAndStopsAtWallsAndBlocks()
    {
        Do("GameStart");
        Groups block = Falling;
        int bottom = Bottom(block);
        // 1.5 seconds play 30 frames, in which the block must drop one row; a press then drops it
        // one more.
        Do("1.5");
        Assert.Equal(bottom - 1, Bottom(block));
        Do("DownArrow");
        Assert.Equal(bottom - 2, Bottom(block));
        int left = Left(block);
        Do("LeftArrow");
        Assert.Equal(left - 1, Left(block));
        Do("RightArrow");
        Assert.Equal(left, Left(block));
        string cells = Cells(block);
        Do("UpArrow");
        Assert.NotEqual(cells, Cells(block));
        // Moves into the wall are undone.
        Do("LeftArrow", "LeftArrow", "LeftArrow", "LeftArrow", "LeftArrow", "LeftArrow");
        Assert.Equal(0, Left(block));
        // A block below the lowest cell stops it where it is.
        Put((int)Blocks(block).First(v => v.y == Bottom(block)).x, Bottom(block) - 1);
        cells = Cells(block);
        Do("DownArrow");
        Assert.Equal(cells, Cells(block));
        Assert.False(block.enabled);
    }

    [Fact]
    public void FullRowsAreClearedAndRowsAboveDrop()
    {
        // Hard: fallSpeed 4, so each cleared row adds 40.
        Do("Settings", "Difficulty=Hard", "BackToMenu", "GameStart");
        // Rows 0 and 1 are filled across the whole width, and one extra block sits above them at
        // (0, 2).
        Transform[] full = Enumerable.Range(0, Grid.w).SelectMany(x => new[] { Put(x, 0), Put(x, 1) }).ToArray();
        Transform above = Put(0, 2);
        Land(Falling);
        Assert.True(full.All(b => b == null));
        Assert.Equal(0, above.position.y);
        Assert.Same(above, Grid.grid[0, 0]);
        // 80 is for the two rows at Hard, per the comment above, plus 2 more.
        Assert.True(Shows("Canvas/Score: 0082"));
        GUIManager.Score.Set(12345);
        Do("1");
        Assert.True(Shows("Canvas/Score: 9999"));
    }

    [Fact]
    public void TimerAndScoreShowAndPausedTimeDoesNotCount()
    {
        // The two frames of the click add 0.1 s, and the timer still reads 00:05.
        Do("GameStart", "5");
        Assert.True(Shows("Canvas/Timer: 00:05"));
        Assert.True(Shows("Canvas/Score: 0001"));
        // Escape pauses, ten paused seconds pass and Escape resumes, so the timer must not have
        // moved.
        Do("Escape", "10", "Escape");
        Assert.True(Shows("Canvas/Timer: 00:05"));
    }

    [Fact]
    public void EscapePausesAndEscapeOrContinueResumes()
    {
        Do("GameStart", "Escape");
        Assert.True(Shows("[Continue] [BackToMenu]"));
        string cells = Cells(Falling);
        Do("3");
        Assert.Equal(cells, Cells(Falling));
        Do("Escape", "2");
        Assert.False(Shows("[Continue] [BackToMenu]"));
        Assert.NotEqual(cells, Cells(Falling));
        Do("Escape", "Continue");
        Assert.False(Shows("[Continue] [BackToMenu]"));
    }

    [Fact]
    public void GameOverIsRecordedOnceThenRRestartsAndEscapeGoesToMenu()
    {
        Do("GameStart");
        PlayToGameOver();
        string score = Shown("Canvas/Score");
        string time = Shown("Canvas/Timer");
        Do("R", "1");
        Assert.False(Shows(GameOver));
        Assert.True(Shows("Canvas/Score: 0001"));
        // Eight blocks are two groups of four, so no block of the lost game remains.
        Assert.Equal(8, Object.FindObjectsOfType<Transform>().Count(t => t.name == "Block"));
        Do("Escape", "BackToMenu", "Settings", "Difficulty=Normal", "BackToMenu", "GameStart");
        PlayToGameOver();
        Do("Escape");
        Assert.True(Shows("== Menu"));
        Do("HighScore");
        Assert.Equal(2, Column("Scores").Split(' ').Count(s => s != ""));
        // The first game's record is found by its score and must hold that game's time and Easy.
        int first = Column("Scores").Split(' ').ToList().IndexOf(score);
        Assert.Equal(time, Column("TimeUsage").Split(' ')[first]);
        Assert.Equal("Easy", Column("Difficulty").Split(' ')[first]);
        Assert.Contains("Normal", Column("Difficulty"));
    }

    [Fact]
    public void BlockWithNoRoomAtSpawnEndsTheGameOnceAndStops()
    {
        Do("GameStart");
        Groups first = Falling;
        // Eight presses move the first group down, clear of the rows from 14 up that are filled
        // next.
        Do("DownArrow", "DownArrow", "DownArrow", "DownArrow", "DownArrow", "DownArrow", "DownArrow", "DownArrow");
        // Every cell near the spawn point is taken but the spawn cell itself; no row is full.
        for (int y = 14; y < Grid.h; y++)
        {
            // Stopping one short of Grid.w leaves the last column empty, so no row is full and
            // none is cleared.
            for (int x = 0; x < Grid.w - 1; x++)
            {
                if (x != 4 || y != 17)
                {
                    Put(x, y);
                }
            }
        }
        Land(first);
        Assert.True(Shows(GameOver));
        string screen = Host.Screen();
        // After game over, keys and time must change nothing on the screen.
        Do("DownArrow", "LeftArrow", "2");
        Assert.Equal(screen, Host.Screen());
        Do("Escape", "HighScore");
        Assert.Equal(1, Column("Scores").Split(' ').Count(s => s != ""));
    }

    [Fact]
    public void SettingsKeepSpeedsInRangeAndDifficultiesSetAndLockThem()
    {
        Do("Settings");
        Assert.True(Shows("InitialSpeed: 1 (locked)") && Shows("SpeedIncrease: 0.5 (locked)"));
        // Custom unlocks the fields: 500 becomes 100, -3 becomes 0, and "fast" leaves 100 as it
        // was.
        Do("Difficulty=Custom", "InitialSpeed=500", "SpeedIncrease=-3", "InitialSpeed=fast");
        Assert.True(Shows("InitialSpeed: 100") && Shows("SpeedIncrease: 0"));
        Do("Difficulty=Hard", "BackToMenu", "Settings");
        Assert.True(Shows("InitialSpeed: 4 (locked)") && Shows("SpeedIncrease: 1 (locked)"));
        // Switching to Custom keeps Hard's 4, and 20 becomes 10.
        Do("Difficulty=Custom", "SpeedIncrease=20");
        Assert.True(Shows("InitialSpeed: 4") && Shows("SpeedIncrease: 10"));
        Do("Difficulty=3", "BackToMenu", "Settings");
        Assert.True(Shows("Difficulty: Paradise") && Shows("InitialSpeed: 100 (locked)") && Shows("SpeedIncrease: 10 (locked)"));
        Do("Reset");
        Assert.True(Shows("InitialSpeed: 1 (locked)") && Shows("SpeedIncrease: 0.5 (locked)"));
        Do("BackToMenu", "GameStart");
        // After Reset, the game starts at the Easy speed of 1.
        Assert.Equal(1, Groups.fallSpeed);
    }

    [Fact]
    public void HighScoresKeepTheFiveBestInOrder()
    {
        // The arguments are score, seconds and difficulty index, as the columns show: 125 s reads
        // 02:05 and 2 reads Hard.
        HighScore.Score.Add(0, 1, 1);
        HighScore.Score.Add(50, 125, 2);
        HighScore.Score.Add(80, 5, 0);
        HighScore.Score.Add(50, 7, 4);
        Do("HighScore");
        // Scores run highest first, and the two 50s keep the order they were added in.
        Assert.Equal("0080 0050 0050  ", Column("Scores"));
        Assert.Equal("00:05 02:05 00:07  ", Column("TimeUsage"));
        Assert.Equal("Easy Hard Custom  ", Column("Difficulty"));
        HighScore.Score.Add(10, 1, 0);
        HighScore.Score.Add(20, 1, 0);
        HighScore.Score.Add(90, 1, 0);
        HighScore.Score.Add(5, 1, 0);
        Do("BackToMenu", "HighScore");
        // Of eight records, five are kept, so 10, 5 and 0 fall off.
        Assert.Equal("0090 0080 0050 0050 0020", Column("Scores"));
    }
}
