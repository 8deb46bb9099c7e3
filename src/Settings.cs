/*
 * Drives the settings screen: the difficulty dropdown either picks a speed preset or unlocks the
 * two input fields for Custom, and each edit is written through GameManager's clamped setters. The
 * chosen index is kept in the static nowDiff, so it lasts across scene changes and labels the high
 * score entry. After each change, the fields show the stored, clamped value.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Settings : MonoBehaviour
{
    static public int nowDiff;
    [SerializeField]
    private InputField initialSpeed;
    [SerializeField]
    private InputField speedIncrease;
    [SerializeField]
    private Dropdown dropdown;

    // Start is called before the first frame update
    private void Start()
    {
        initialSpeed.onEndEdit.AddListener(InputInitialSpeed);
        speedIncrease.onEndEdit.AddListener(InputSpeedIncrease);
        // Set before the listener is added so that it triggers nothing; DifficultyChange is then
        // called once directly to apply the preset and the field states.
        dropdown.value = nowDiff;
        dropdown.onValueChanged.AddListener(DifficultyChange);
        DifficultyChange(nowDiff);
    }
    private void InputInitialSpeed(string s)
    {
        float value;
        // Text that cannot be parsed leaves the value unchanged, but the field is rewritten either
        // way, so typing 250 shows 100.
        if (float.TryParse(s, out value))
            GameManager.InitialSpeed.Set(value);
        initialSpeed.text = GameManager.InitialSpeed.Get().ToString();
    }
    private void InputSpeedIncrease(string s)
    {
        float value;
        if (float.TryParse(s, out value))
            GameManager.SpeedIncrease.Set(value);
        speedIncrease.text = GameManager.SpeedIncrease.Get().ToString();
    }
    private void DifficultyChange(int diff)
    {
        nowDiff = diff;
        // Both fields are locked first and only Custom unlocks them again; Custom keeps whatever
        // speeds are already stored.
        initialSpeed.interactable = false;
        speedIncrease.interactable = false;
        if (diff == 4)  // Custom
        {
            initialSpeed.interactable = true;
            speedIncrease.interactable = true;
        }
        else if (diff == 0) // Easy
        {
            GameManager.InitialSpeed.Set(1);
            GameManager.SpeedIncrease.Set(0.5f);
        }
        else if (diff == 1) // Normal
        {
            GameManager.InitialSpeed.Set(2);
            GameManager.SpeedIncrease.Set(0.7f);
        }
        else if (diff == 2) // Hard
        {
            GameManager.InitialSpeed.Set(4);
            GameManager.SpeedIncrease.Set(1.0f);
        }
        else if (diff == 3) // Paradise
        {
            GameManager.InitialSpeed.Set(100);
            GameManager.SpeedIncrease.Set(10);
        }
        UpdateData();
    }

    public void UpdateData()
    {
        initialSpeed.text = GameManager.InitialSpeed.Get().ToString();
        speedIncrease.text = GameManager.SpeedIncrease.Get().ToString();
    }
}
