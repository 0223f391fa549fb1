/*
 * Cutscene helper for the Tormentor introduction. Its lifecycle and PlaySound overrides pass
 * straight to CutsceneHelper. Its one addition tells the persistent SoundManager to switch to the
 * tormentor boss music.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class TormentorIntroCutscene : CutsceneHelper
{
    public override void PlayCutscene()
    {
       base.PlayCutscene();
    }

    public override void StartCutscene()
    {
       base.StartCutscene();
    }

    public override void StopCutscene()
    {
       base.StopCutscene();
    }

    public override void EndCutscene()
    {
       base.EndCutscene();
    }
    
    public override void SkipCutscene()
    {
        base.SkipCutscene();
    }
    
    public void StartPlayingBossMusic()
    {
        PersistentSingleton<SoundManager>.Instance.SetBossMusic(BossMusic.tormentor);
    }

    public override void PlaySound(string sound)
    {
        base.PlaySound(sound);
    }
}
