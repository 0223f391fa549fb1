/*
 * Plays a camera cinematic for the mud pump cutscene and swaps the altar's graphics. StartCutscene
 * and EndCutscene start and stop the cinematic. Timeline signals call MoveCameraToNextTarget and
 * DrainMud in between.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;

public class MudPumpActivationCutsceneHelper : CutsceneHelper
{
  [SerializeField]
  private ProCamera2DCinematics Cinematics;

  [Header("References")]
  [SerializeField]
  private GameObject _mudFlooded;

  [SerializeField]
  private GameObject _mudDrained;

  public override void StartCutscene()
  {
    base.StartCutscene();

    // The cinematic starts after the base cutscene setup.
    Cinematics.Play();


  }

  public override void EndCutscene()
  {

    base.EndCutscene();

    // The cinematic is stopped once the base class has ended the cutscene.
    Cinematics.Stop();

  }

  /// <summary>
  /// Change the graphics of the altar
  /// </summary>
  public void DrainMud()
  {
    // FindObjectsOfTypeAll also returns inactive objects, which lets the drained altar be found
    // and switched on while it is hidden.
    AltarTimetravel[] altarTimeTravels = Resources.FindObjectsOfTypeAll<AltarTimetravel>();

    for (int i = 0; i < altarTimeTravels.Length; i++)
    {
      // The match is on exact object name. Every object with either name is toggled, and any other
      // altar is left unchanged.
      if (altarTimeTravels[i].name == "AltarTimetravelSunken")
      {
        altarTimeTravels[i].gameObject.SetActive(false);
      }
      else if (altarTimeTravels[i].name == "AltarTimetravelDrained")
      {
        altarTimeTravels[i].gameObject.SetActive(true);
      }
    }
  }

  public void MoveCameraToNextTarget()
  {
    // Advances the cinematic to its next configured target.
    Cinematics.GoToNextTarget();

  }

}
