/*
 * Keeps a five-entry high score table in static arrays, sorted by score with the highest first.
 * Add inserts each result at game over, and when the high score scene starts, Start finds its Text
 * fields by path and UpdateData writes each filled row. Score, seconds and difficulty index stay
 * aligned because they share the same array index.
 */
using UnityEngine;
using UnityEngine.UI;

// keep the high score records
public class HighScore : MonoBehaviour
{
    public static class Score
    {
        static private Text[] scoreText = new Text[totalNum];
        static private Text[] timeText = new Text[totalNum];
        static private Text[] diffText = new Text[totalNum];
        static private int[] highScore = new int[totalNum];
        static private int[] timeUsage = new int[totalNum];
        static private int[] difficulty = new int[totalNum];
        /// <summary>
        /// Indexed by Settings.nowDiff, so the order matches the difficulty cases there, from 0
        /// Easy through 4 Custom.
        /// </summary>
        static private string[] strDiff = new string[] { "Easy", "Normal", "Hard", "Paradise", "Custom" };
        const int totalNum = 5 ;
        static public void Start()
        {
            for (int i = 0; i < totalNum; i++)
            {
                scoreText[i] = GameObject.Find("Canvas/HighScore/Scores/" + i.ToString()).GetComponent<Text>();
                timeText[i] = GameObject.Find("Canvas/HighScore/TimeUsage/" + i.ToString()).GetComponent<Text>();
                diffText[i] = GameObject.Find("Canvas/HighScore/Difficulty/" + i.ToString()).GetComponent<Text>();
            }
        }
        static public void UpdateData()
        {
            // Stops at the first zero score, since empty slots hold 0; rows past that point keep
            // their scene text.
            for (int i = 0; i < totalNum && highScore[i] != 0; i++)
            {
                scoreText[i].text = string.Format("{0:0000}", highScore[i]);
                int seconds = timeUsage[i] % 60;
                int minutes = timeUsage[i] / 60;
                timeText[i].text = string.Format("{0:00}:{1:00}", minutes, seconds);
                diffText[i].text = strDiff[difficulty[i]];
            }
        }
        static public void Add(int score, int time, int diff)
        {
            for (int i = 0; i < totalNum; i++)
            {
                // The strict comparison places a tie below the existing entry, and a score lower
                // than all five is dropped. For example, with scores 500 and 300, adding 400
                // shifts 300 down and stores 400 at index 1.
                if (score > highScore[i])
                {
                    for (int j = totalNum - 1; j > i; j--)
                    {
                        highScore[j] = highScore[j - 1];
                        timeUsage[j] = timeUsage[j - 1];
                        difficulty[j] = difficulty[j - 1];
                    }
                    highScore[i] = score;
                    timeUsage[i] = time;
                    difficulty[i] = diff;
                    return;
                }
            }
        }
    }
    void Start()
    {
        HighScore.Score.Start();
        HighScore.Score.UpdateData();
    }

    void Update()
    {
    }

}
