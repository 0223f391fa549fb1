/*
 * Swaps between an outdoor view and the indoor home during a cutscene. SetSceneOutdoor hides and
 * freezes characters, switches to outdoor lighting and loads additive part 2 instead of part 1.
 * SetSceneIndoor reverses each step and unfreezes everyone.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class HaroSavedBackHome : CutsceneHelper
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

    base.EndCutscene();
  }


  public void SetSceneOutdoor()
  {
    // The player object is deactivated and only reactivated in SetSceneIndoor.
    Singleton<LevelManager>.Instance.Players[0].gameObject.gameObject.SetActive(false);

    Singleton<BGLevelManager>.Instance.FreezeAllCharacters();

    var daynight = Singleton<BGLevelManager>.Instance.DayNightManager;

    // Clearing both cave and house flags selects outdoor lighting, and UpdateColors applies it.
    Singleton<BGLevelManager>.Instance.DayNightManager.SetIsInCave(false);
    Singleton<BGLevelManager>.Instance.DayNightManager.SetIsInHouse(false);
    Singleton<BGLevelManager>.Instance.DayNightManager.UpdateColors();

    //Turn on arena
    Helpers.TurnOnAdditiveScene(2);
    //Hide grandmaster's departure
    Helpers.TurnOffAdditiveScenes(1);

    // Camera bounds are recomputed after the additive scene swap.
    Helpers.ResetCameraNumericBoundaries(true);
  }

  // Teleport Yui to the main indoor scene
  // Replace Yui
  public void SetSceneIndoor()
  {
    var daynight = Singleton<BGLevelManager>.Instance.DayNightManager;

    Singleton<BGLevelManager>.Instance.DayNightManager.SetIsInCave(false);
    // The house flag is set this time, so UpdateColors uses indoor lighting.
    Singleton<BGLevelManager>.Instance.DayNightManager.SetIsInHouse(true);
    Singleton<BGLevelManager>.Instance.DayNightManager.UpdateColors();

    // The exact inverse of the scene swap in SetSceneOutdoor.
    Helpers.TurnOnAdditiveScene(1);
    Helpers.TurnOffAdditiveScenes(2);

    //Show Yui
    Singleton<LevelManager>.Instance.Players[0].gameObject.gameObject.SetActive(true);
    // The player is shown before the camera bounds are reset and the characters are unfrozen.
    Helpers.ResetCameraNumericBoundaries(true);

    Singleton<BGLevelManager>.Instance.UnFreezeAllCharacters();


  }

}
