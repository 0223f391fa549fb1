/*
 * Cutscene helper for the wall-destroying scene; its three overrides pass straight to
 * CutsceneHelper with nothing added.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using MoreMountains.Tools;
using UnityEngine;

public class TormentorDestroyWallCutscene : CutsceneHelper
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
}
