/*
 * Lights a hand-picked set of storm beams each time the state is entered, cycling through a list
 * of sets edited in the Inspector. StartAttack turns on every beam whose index appears in the
 * current set. SelectNextAttack then moves to the next set, wrapping to the first. Leaving the
 * state fades all beams out, and a restart turns them off at once.
 */
using System.Collections.Generic;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

public class AIActionStormSimpleAttack : AIAction
{
    [SerializeField] private AIDesertDragonArena _AIDesertDragonArena;

    [SerializeField] private ShadowStormController _shadowStormController;
    [SerializeField] private AIActionStormWaveAttack _AIActionWaveAttack;
    [SerializeField] private float _waveAttackTime = 0.25f;
    [SerializeField] private List<StormSimpleAttackSequence> _attackSequence; 

    private StormBeam[] _stormBeamList;



    private float _lightningActiveTime = 1.5f;
    private float _telegraphTime = 1;

    private StormAttackModes _currentAttack;
    private int _attacksSequenceIndex; 
    [System.Serializable]
    public class StormSimpleAttackSequence 
    {
        /// <summary>
        /// Indices into the ShadowStormController's beam array; each one must be less than that
        /// array's length.
        /// </summary>
        public List<int> ActiveLightnings; 
    }



    /// <summary>
    /// On Initialization, we reset the sequence and grab the storm beam list
    /// </summary>
    protected override void Initialization()
    {
        // The sequence starts from its first set on initialization, and the list needs at least
        // one set.
        _attacksSequenceIndex = 0; 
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
        _attacksSequenceIndex++;
        // With sets [0, 2] and [1, 3], the first entry lights beams 0 and 2 and moves to index 1;
        // the next lights 1 and 3 and wraps back to 0.
        _attacksSequenceIndex = _attacksSequenceIndex >= _attackSequence.Count ? 0 : _attacksSequenceIndex ;
    }

    private void StartAttack()
    {
        for(int i = 0; i < _attackSequence[_attacksSequenceIndex].ActiveLightnings.Count; i++)
        {
            int lightningIndex = _attackSequence[_attacksSequenceIndex].ActiveLightnings[i];
            _stormBeamList[lightningIndex].TurnOn(_telegraphTime);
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
