/*
 * Runs the in-game HUD: each frame, Update shows the elapsed play time and the shared static
 * score, while Pause, Continue and GameOver switch the overlay panels and set the flags that
 * Update checks. Time is measured from startTime, which Continue pushes forward by the paused span
 * so that paused time is not counted. GameOver passes the score, whole seconds and the current
 * difficulty to the high score table.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GUIManager : MonoBehaviour
{
    public static class Score
    {
        private static float score;
        /// <summary>
        /// Caps the score at 9999 so the four-digit display cannot overflow; there is no lower
        /// bound.
        /// </summary>
        public static void Set(float value)
        {
            if (value > 9999)
                score = 9999;
            else
                score = value;
        }
        public static float Get()
        {
            return score;
        }
    }
    private float time;
    private float startTime;
    private Text timer;
    private Text scorer;

    // GUI with Gameover and Pause.
    [SerializeField]
    private GameObject gameOverUI;
    [SerializeField]
    private GameObject pauseUI;
    // flag if the game is over.
    bool isEnd;
    // flag if paused.
    public bool isPause;
    // time the pause started.
    private float pauseStart;
    // time the pause ended.
    private float pauseEnd;
    
    void Initialize()
    {
        isEnd = false;
        Score.Set(0);
    }
    // Start is called before the first frame update
    void Start()
    {
        timer = GameObject.Find("Canvas/Timer").GetComponent<Text>();
        startTime = Time.time;
        scorer = GameObject.Find("Canvas/Score").GetComponent<Text>();

        Initialize();
    }

    public void GameOver()
    {
        HighScore.Score.Add((int)Score.Get(), (int)time, Settings.nowDiff);
        gameOverUI.SetActive(true);
        isEnd = true;
    }
    public void Pause()
    {
        pauseStart = Time.time;
        pauseUI.SetActive(true);
        isPause = true;
    }
    public void Continue()
    {
        pauseEnd = Time.time;
        // Example: a game started at 10 s, paused at 40 s and continued at 55 s gives startTime
        // 25, so at 60 s the timer reads 35 s.
        startTime += pauseEnd - pauseStart;
        isPause = false;

        pauseUI.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (isPause)
        {
            return;
        }

        if (isEnd)
        {
            if (Input.GetKeyDown(KeyCode.R))
            {
                Initialize();
                SceneManager.LoadScene(0);
            }
            else if (Input.GetKeyDown(KeyCode.Escape))
            {
                Initialize();
                SceneManager.LoadScene("Menu");
            }
            return;
        }
        time = Time.time - startTime;
        // For example, a time of 125.4 gives minutes 2 and seconds 5, shown as 02:05.
        int seconds = (int)(time % 60);
        int minutes = (int)(time / 60);
        timer.text = string.Format("{0:00}:{1:00}", minutes, seconds);

        scorer.text = string.Format("{0:0000}", Score.Get());
    }
}
