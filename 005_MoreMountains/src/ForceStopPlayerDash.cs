/*
 * Forces the first player in the level manager's list out of a dash, with kickback.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class ForceStopPlayerDash : MonoBehaviour
{
    public void StopPlayerDash()
    {
        LevelManager.Instance.Players[0].gameObject.GetComponent<BGCharacterDash>()
            .ForceStopDashAndKickback();
    }
}
