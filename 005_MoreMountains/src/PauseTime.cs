/*
 * Pauses and resumes game time by setting Time.timeScale to exactly 0 or 1.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;

public class PauseTime : MonoBehaviour
{
        public void Pause()
        {
                Debug.Log("Pause time");
                Time.timeScale = 0;
        }
        public void Resume()
        {
                Time.timeScale = 1;
        }
}
