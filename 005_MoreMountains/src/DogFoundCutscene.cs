/*
 * Before the shared end logic runs, the dog-found cutscene broadcasts the LostDogFound event and
 * records in GameEvents that the dog is back. Both happen before any save the base end logic
 * performs.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;


public class DogFoundCutscene : CutsceneHelper
{
    public override void PlayCutscene()
    {
        base.PlayCutscene();
    }

    public override void StartCutscene()
    {
        base.StartCutscene();
    }

    public override void EndCutscene()
    {
        MMEventManager.TriggerEvent(new ActivationGameEvent(ActivationGameEventType.LostDogFound));
        PersistentSingleton<GameManager>.Instance.GameEvents.SetDogIsBack(true);
        base.EndCutscene();
    }

    public override void SkipCutscene()
    {
        base.SkipCutscene();
    }

    public override void StopCutscene()
    {
        base.StopCutscene();
    }

}
