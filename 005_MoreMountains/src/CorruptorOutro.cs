/*
 * Outro cutscene that stops level music before the shared start logic and resumes it after the
 * shared end logic. TeleportToNewLocation moves the first player to a target transform and
 * re-enables its damage. If CP_CorruptorDefeated exists, it also activates that checkpoint and
 * saves.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class CorruptorOutro : CutsceneHelper
{
    [SerializeField] private Transform YuiTeleportPosition;

    public override void PlayCutscene()
    {
        base.PlayCutscene();
    }

    public override void StartCutscene()
    {
        // Music is stopped first, so it is already silent when the base class runs its start
        // steps, such as the optional cutscene audio track.
        PersistentSingleton<SoundManager>.Instance.StopIngameMusic();
        
        base.StartCutscene();
    }

    public override void EndCutscene()
    {
        base.EndCutscene();
        
        PersistentSingleton<SoundManager>.Instance.PlayIngameMusic();
    }
    
    public void TeleportToNewLocation()
    {
        LevelManager.Instance.Players[0].gameObject.GetComponent<BGCorgiController>().Teleport(YuiTeleportPosition.position);
        if (LevelManager.Instance != null && LevelManager.Instance.Players[0] != null &&
            LevelManager.Instance.Players[0].GetComponent<BGHealth>() != null)
        {
            LevelManager.Instance.Players[0].GetComponent<BGHealth>()
                .DamageEnabled();
        }

        var checkpoint = GameObject.Find("CP_CorruptorDefeated");
        {
            if (checkpoint)
            {
                checkpoint.GetComponent<BGCheckPoint>().ActivateCheckpoint(true);
                SaveLoad.SaveGame(false);
            }
        }
    }
}
