/*
 * Builds four checkpoint dropdowns, one per level, from the name arrays set in the Inspector, and
 * teleports the player when an entry is picked. Start calls Initialize, which fills the dropdowns
 * first and then binds each dropdown's value-changed event to its LoadCheckpoint handler. Each
 * handler resolves the picked name, registers a matching scene checkpoint with GameManager if one
 * exists, and hands the level and name to StartTeleport, which saves and then loads the level's
 * wrapper scene. Each name array is both the option list and the lookup table, so option index i
 * maps to array element i.
 */
using Doozy.Engine;
using Doozy.Engine.UI;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using TMPro;
using UnityEngine;

/// <summary>
/// i.  fills dropdowns with checkpoints
/// ii. teleporst player to selected checkpoint
/// </summary>
public class IslandSelectorMenu : MonoBehaviour
{
    [SerializeField] TMP_Dropdown   _forestCheckpoints;
    [SerializeField] TMP_Dropdown   _desertCheckpoints;
    [SerializeField] TMP_Dropdown   _iceCheckpoints;
    [SerializeField] TMP_Dropdown   _clocktowerCheckpoints;

    [SerializeField] UIView         _uiView;

    /// <summary>
    /// Each of these arrays does three jobs: the name at index i is dropdown option i, the name
    /// searched for with GameObject.Find, and the gate name passed to GameManager.
    /// </summary>
    [SerializeField] string[]       _forestCheckpointsNamesList;
    [SerializeField] string[]       _desertCheckpointsNamesList;
    [SerializeField] string[]       _iceCheckpointsNamesList;
    [SerializeField] string[]       _clocktowerCheckpointsNamesList;

    private void        Start()
    {
        Initialize(); ;
    }

    private void        Initialize()
    {
        InitializeDropdowns();

        // add listeners
        _uiView.ShowBehavior.OnStart.Event.RemoveAllListeners();
        _uiView.ShowBehavior.OnStart.Event.AddListener(OnOpen);

        // Each binding clears existing listeners before adding one, so running Initialize again
        // leaves a single handler per event instead of stacking handlers that would teleport more
        // than once.
        _forestCheckpoints.onValueChanged.RemoveAllListeners();
        _forestCheckpoints.onValueChanged.AddListener(LoadCheckpointForest);

        _desertCheckpoints.onValueChanged.RemoveAllListeners();
        _desertCheckpoints.onValueChanged.AddListener(LoadCheckpointDesert);

        _iceCheckpoints.onValueChanged.RemoveAllListeners();
        _iceCheckpoints.onValueChanged.AddListener(LoadCheckpointIce);

        _clocktowerCheckpoints.onValueChanged.RemoveAllListeners();
        _clocktowerCheckpoints.onValueChanged.AddListener(LoadCheckpointClocktower);
    }

    private void        InitializeDropdowns()
    {
        // ClearOptions runs before the loop so that repeated calls rebuild the list rather than
        // append to it; an empty name array leaves the dropdown with no options, and its handler
        // can then never fire.
        _forestCheckpoints.ClearOptions();
        for (int index = 0; index < _forestCheckpointsNamesList.Length; index++)
        {
            var newOption           = new TMP_Dropdown.OptionData(_forestCheckpointsNamesList[index]);
            _forestCheckpoints.options.Add(newOption);
        }

        _desertCheckpoints.ClearOptions();
        for (int index = 0; index < _desertCheckpointsNamesList.Length; index++)
        {
            var newOption           = new TMP_Dropdown.OptionData(_desertCheckpointsNamesList[index]);
            _desertCheckpoints.options.Add(newOption);
        }

        _iceCheckpoints.ClearOptions();
        for (int index = 0; index < _iceCheckpointsNamesList.Length; index++)
        {
            var newOption           = new TMP_Dropdown.OptionData(_iceCheckpointsNamesList[index]);
            _iceCheckpoints.options.Add(newOption);
        }

        _clocktowerCheckpoints.ClearOptions();
        for (int index = 0; index < _clocktowerCheckpointsNamesList.Length; index++)
        {
            var newOption           = new TMP_Dropdown.OptionData(_clocktowerCheckpointsNamesList[index]);
            _clocktowerCheckpoints.options.Add(newOption);
        }
    }

    private void        StartTeleport(Levels level, string checkpointName)
    {
        // Saving comes first, before the pooled effects are disabled and the scene changes, so
        // progress is written while the current scene still exists.
        SaveLoad.SaveGame(true);
        CFX_SpawnSystem.DisableAllObjects();
        BGSpawnSystem.DisableAllObjects();

        PersistentSingleton<GameManager>.Instance.SetGateNameInDifferentScene(checkpointName);

        // The Levels value is cast to its int id to look up the scene name, and the scene actually
        // loaded is that name with "wrapper" appended.
        string scene = PersistentSingleton<GameManager>.Instance.GetLevelNameById((int)level);
        PersistentSingleton<GameManager>.Instance.GoToLevel(scene + "wrapper");
    }

    private void        OnOpen()
    {
    }

    /// <summary>
    /// Runs from onValueChanged, which fires only when the selection changes, so picking the entry
    /// that is already selected does not teleport. If an object with the chosen name exists in the
    /// current scene it is activated and set as GameManager's checkpoint; the teleport happens
    /// whether or not it was found. The other three handlers repeat this with their own array and
    /// level.
    /// </summary>
    private void        LoadCheckpointForest(int index)
    {
        GameObject checkpoint = GameObject.Find(_forestCheckpointsNamesList[index]);
        if (checkpoint != null)
        {
            BGCheckPoint checkpointScript = checkpoint.GetComponent<BGCheckPoint>();
            checkpointScript.ActivateCheckpoint(true);
            PersistentSingleton<GameManager>.Instance.SetCheckpoint(checkpointScript);
        }

        StartTeleport(Levels.LevelForest, _forestCheckpointsNamesList[index]);
    }

    private void        LoadCheckpointDesert(int index)
    {
        GameObject checkpoint = GameObject.Find(_desertCheckpointsNamesList[index]);
        if (checkpoint != null)
        {
            BGCheckPoint checkpointScript = checkpoint.GetComponent<BGCheckPoint>();
            checkpointScript.ActivateCheckpoint(true);
            PersistentSingleton<GameManager>.Instance.SetCheckpoint(checkpointScript);
        }

        StartTeleport(Levels.LevelDesert, _desertCheckpointsNamesList[index]);
    }

    private void        LoadCheckpointIce(int index)
    {
        GameObject checkpoint = GameObject.Find(_iceCheckpointsNamesList[index]);
        if (checkpoint != null)
        {
            BGCheckPoint checkpointScript = checkpoint.GetComponent<BGCheckPoint>();
            checkpointScript.ActivateCheckpoint(true);
            PersistentSingleton<GameManager>.Instance.SetCheckpoint(checkpointScript);
        }

        StartTeleport(Levels.LevelIce, _iceCheckpointsNamesList[index]);
    }

    private void        LoadCheckpointClocktower(int index)
    {
        GameObject checkpoint = GameObject.Find(_clocktowerCheckpointsNamesList[index]);
        if (checkpoint != null)
        {
            BGCheckPoint checkpointScript = checkpoint.GetComponent<BGCheckPoint>();
            checkpointScript.ActivateCheckpoint(true);
            PersistentSingleton<GameManager>.Instance.SetCheckpoint(checkpointScript);
        }

        StartTeleport(Levels.LevelClockTower, _clocktowerCheckpointsNamesList[index]);
    }
}
