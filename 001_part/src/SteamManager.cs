/*
 * Unity component whose static Initialized flag is hard-wired to false.
 */
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    /// <summary>
    /// No state backs this, so every read returns false.
    /// </summary>
    public static bool Initialized => false;
}
