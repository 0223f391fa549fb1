/*
 * Swaps the arena between five layout objects as a timed sequence. GlitchToLocation starts a
 * coroutine that first shows the pusher and the time-travel effect. It then freezes characters and
 * switches input to cutscene mode, shows only the chosen island's layout, and finally unfreezes
 * characters and restores player input. Restart puts the default layout back and stops any
 * sequence in progress. The shared _charactersFrozen flag tells Restart whether it must also undo
 * the freeze.
 */
using System.Collections;
using System.Collections.Generic;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class GrandmasterLocationGlitchController : MonoBehaviour
{
    /// <summary>
    /// After a completed switch or a Restart, exactly one of these five layouts is active.
    /// </summary>
    [Header("Stages layouts objects")]
    [SerializeField]
    private GameObject _defaultLayoutObject;

    [SerializeField]
    private GameObject _forestLayoutObject;

    [SerializeField]
    private GameObject _desertLayoutObject;

    [SerializeField]
    private GameObject _iceLayoutObject;

    [SerializeField]
    private GameObject _clocktowerLayoutObject;

    [Space]
    [SerializeField]
    private CorruptedTimeTravelFXController _timeTravelFX;

    [SerializeField]
    private GameObject _pusherObject;

    /// <summary>
    /// Seconds the pusher stays active before characters freeze. With the defaults, a full switch
    /// takes 0.5 + 0.5 + 1.0 = 2 seconds.
    /// </summary>
    [SerializeField]
    private float _pusherActiveTime = 0.5f;

    [Space]
    [SerializeField]
    private float _timeToChangeLayout = 0.5f;

    [SerializeField]
    private float _timeToResume = 1.0f;

    /// <summary>
    /// True from the freeze step until control returns, so Restart knows whether to unfreeze
    /// characters and restore input.
    /// </summary>
    private bool _charactersFrozen;

    public void GlitchToLocation(LocationGlitchIsland island)
    {
        // Returns at once; the switch itself happens over the next few seconds inside the
        // coroutine.
        StartCoroutine(ChangeLocation_Coroutine(island));
    }

    public void Restart()
    {
        _pusherObject.SetActive(false);
        _forestLayoutObject.SetActive(false);
        _desertLayoutObject.SetActive(false);
        _iceLayoutObject.SetActive(false);
        _clocktowerLayoutObject.SetActive(false);
        _defaultLayoutObject.SetActive(true);
        // Stopping the coroutine here keeps an in-progress switch from later turning on another
        // layout over the default one.
        StopAllCoroutines();
        // The freeze is undone only if the sequence reached its freeze step; a Restart during the
        // pusher phase leaves characters and input as they are.
        if (_charactersFrozen)
        {
            _charactersFrozen = false;
            LevelManager.Instance.UnFreezeCharacters();
            BGInputManager.Instance.EnablePlayerInput();
        }
    }

    private IEnumerator ChangeLocation_Coroutine(LocationGlitchIsland island)
    {
        // The pusher and the effect play while characters can still move.
        _pusherObject.SetActive(true);
        _timeTravelFX.PlayTimeTravelFX();
        yield return new WaitForSeconds(_pusherActiveTime);
        // The flag is set right after freezing, so an interrupted sequence can still be undone by
        // Restart.
        LevelManager.Instance.FreezeCharacters();
        BGInputManager.Instance.SetCutSceneInputMode();
        _charactersFrozen = true;
        _pusherObject.SetActive(false);
        yield return new WaitForSeconds(_timeToChangeLayout);

        // Each case enables its own layout and disables the other four. A value outside these
        // cases would leave the layouts unchanged.
        switch (island)
        {
            case LocationGlitchIsland.Forest:
                _forestLayoutObject.SetActive(true);
                _desertLayoutObject.SetActive(false);
                _iceLayoutObject.SetActive(false);
                _clocktowerLayoutObject.SetActive(false);
                _defaultLayoutObject.SetActive(false);
                break;
            case LocationGlitchIsland.Desert:
                _forestLayoutObject.SetActive(false);
                _desertLayoutObject.SetActive(true);
                _iceLayoutObject.SetActive(false);
                _clocktowerLayoutObject.SetActive(false);
                _defaultLayoutObject.SetActive(false);
                break;
            case LocationGlitchIsland.Ice:
                _forestLayoutObject.SetActive(false);
                _desertLayoutObject.SetActive(false);
                _iceLayoutObject.SetActive(true);
                _clocktowerLayoutObject.SetActive(false);
                _defaultLayoutObject.SetActive(false);
                break;
            case LocationGlitchIsland.Clocktower:
                _forestLayoutObject.SetActive(false);
                _desertLayoutObject.SetActive(false);
                _iceLayoutObject.SetActive(false);
                _clocktowerLayoutObject.SetActive(true);
                _defaultLayoutObject.SetActive(false);
                break;
            case LocationGlitchIsland.Default:
                _forestLayoutObject.SetActive(false);
                _desertLayoutObject.SetActive(false);
                _iceLayoutObject.SetActive(false);
                _clocktowerLayoutObject.SetActive(false);
                _defaultLayoutObject.SetActive(true);
                break;
        }
        // Characters stay frozen on the new layout for _timeToResume seconds before control
        // returns.
        yield return new WaitForSeconds(_timeToResume);

        LevelManager.Instance.UnFreezeCharacters();
        BGInputManager.Instance.EnablePlayerInput();
        _charactersFrozen = false;
    }

    /// <summary>
    /// Selects the target layout for GlitchToLocation; Default maps to the same layout that Restart
    /// restores.
    /// </summary>
    public enum LocationGlitchIsland
    {
       Forest,
       Desert,
       Ice,
       Clocktower,
       Default
    }

}
