/*
 * Holds the two speed settings shared across scenes as clamped static values, which are read when
 * a falling group starts and written by the settings screen.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static class InitialSpeed
    {
        private static float initialSpeed = 1;
        /// <summary>
        /// Clamps to 1..100, so Set(0) stores 1 and Set(250) stores 100.
        /// </summary>
        public static void Set(float value)
        {
            if (value < 1)
                initialSpeed = 1;
            else if (value > 100)
                initialSpeed = 100;
            else
                initialSpeed = value;
        }
        public static float Get()
        {
            return initialSpeed;
        }
        public static void Reset()
        {
            initialSpeed = 1;
        }
    }
    public static class SpeedIncrease
    {
        private static float speedIncrease = 0.5f;
        /// <summary>
        /// Clamps to 0..10, so negative input becomes 0.
        /// </summary>
        public static void Set(float value)
        {
            if (value < 0)
                speedIncrease = 0;
            else if (value > 10)
                speedIncrease = 10;
            else
                speedIncrease = value;
        }
        public static float Get()
        {
            return speedIncrease;
        }
        public static void Reset()
        {
            speedIncrease = 0.5f;
        }
    }

    public static void Reset()
    {
        InitialSpeed.Reset();
        SpeedIncrease.Reset();
        // Refreshes the settings fields, which requires an object named Settings with a Settings
        // component in the loaded scene.
        GameObject.Find("Settings").GetComponent<Settings>().UpdateData();
    }
}
