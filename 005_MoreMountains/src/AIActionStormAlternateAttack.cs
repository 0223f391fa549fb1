/*
 * Lights the storm beams in alternating pairs, and the pattern's phase flips each time the state
 * is entered. StartAttack walks the beam list taken from the ShadowStormController at
 * initialization, skipping two beams and then lighting two. SelectNextAttack then toggles
 * _oddNumber, so the next entry lights the pairs that were skipped. Leaving the state turns every
 * beam off gradually, and a restart turns them all off at once.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

public class AIActionStormAlternateAttack : AIAction
{
    [SerializeField] private ShadowStormController _shadowStormController;
    [SerializeField] private AIDesertDragonArena _AIDesertDragonArena;
    private StormBeam[] _stormBeamList;



    private float _lightningActiveTime = 1.5f;
    private float _telegraphTime = 1;

    private bool _oddNumber; 



    /// <summary>
    /// On Initialization, we grab the storm beam list
    /// </summary>
    protected override void Initialization()
    {
        base.Initialization();
        _stormBeamList = _shadowStormController.StormBeamList;

    }

    /// <summary>
    /// On PerformAction we make sure we can perform our attack, then we attack if that's the case
    /// </summary>
    public override void PerformAction()
    {
        if (CanPerformAction())
        {
            StartAttack();
            SelectNextAttack();

        }
        base.PerformAction();
    }

    public void SetTimeLenght(float timeLength, float telegraphTimeLength)
    {
        // A non-positive length leaves both stored times unchanged.
        if (timeLength > 0)
        {
            _lightningActiveTime = timeLength;
            _telegraphTime = telegraphTimeLength;
        }
    }

    public void SelectNextAttack()
    {
        _oddNumber = !_oddNumber;

    }

    private void StartAttack()
    {
        // odd counts beams still to skip and even counts beams still to light. With _oddNumber
        // false the walk starts by skipping, so it lights 2, 3, 6, 7 and so on; with it true the
        // walk starts by lighting, so it lights 0, 1, 4, 5 and so on.
        int odd = 2;
        int even = 2;
        if (_oddNumber)
        {
            odd = 0;
            even = 2; 
        }

            for (int i = 0; i < _stormBeamList.Length; i++)
        {
            if (odd > 0)
            {
                odd--;
                even = 2; 
            }
            else
            {
                even--;
                _stormBeamList[i].TurnOn(_telegraphTime);
                if (even == 0)
                {
                    odd = 2; 
                }
            }
        }
    }

    public void StopAttack(bool stopInmediately = false)
    {
        for (int i = 0; i < _stormBeamList.Length; i++)
        {
                _stormBeamList[i].TurnOff(stopInmediately);
        }
    }

    public override void OnExitState()
    {
        StopAttack(false);
        base.OnExitState();
    }

    protected void OnRestart()
    {
        StopAllCoroutines();
        StopAttack(true); 
    }


    protected virtual void OnEnable()
    {
        _AIDesertDragonArena.OnRestartEvent += OnRestart;

    }

    /// <summary>
    /// On Disable, we unsubscribe from the restart event
    /// </summary>
    protected virtual void OnDisable()
    {
        _AIDesertDragonArena.OnRestartEvent -= OnRestart;
    }
}
