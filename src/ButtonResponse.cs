/*
 * Makes one UI button act according to the name of the GameObject it sits on. Start registers
 * OnClick with the Button, and each click loads a scene, quits, resumes a paused game or restores
 * the default speed settings.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ButtonResponse : MonoBehaviour
{
    private void Start()
    {
        gameObject.GetComponent<Button>().onClick.AddListener(OnClick);
    }

    /// <summary>
    /// A name that matches no branch makes the click do nothing. The Continue branch needs an
    /// object named Canvas that carries a GUIManager.
    /// </summary>
    private void OnClick()
    {
        if (gameObject.name == "GameStart")
        {
            SceneManager.LoadScene("MainGame");
        }
        else if (gameObject.name == "Settings")
        {
            SceneManager.LoadScene("Settings");
        }
        else if (gameObject.name == "HighScore")
        {
            SceneManager.LoadScene("HighScore");
        }
        else if (gameObject.name == "Quit")
        {
            Application.Quit();
        }
        else if (gameObject.name == "BackToMenu")
        {
            SceneManager.LoadScene("Menu");
        }
        else if (gameObject.name == "Continue")
        {
            GameObject.Find("Canvas").GetComponent<GUIManager>().Continue();
        }
        else if (gameObject.name == "Reset")
        {
            GameManager.Reset();
        }
    }
}
