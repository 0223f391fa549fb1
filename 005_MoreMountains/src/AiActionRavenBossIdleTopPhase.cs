/*
 * Holds the raven boss at one of two fixed side markers during its top phase. Each PerformAction
 * that passes CanPerformAction snaps the transform to the left or right marker. The choice follows
 * the AIIceRavenBoss wrapper's CurrentPosition, which the top dash attack flips after each dash.
 * Exiting the state or the wrapper's restart event stops this component's coroutines.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class AiActionRavenBossIdleTopPhase : AIAction
{
    [Header("References")] 
    [SerializeField] 
    private AIIceRavenBoss _iceRavenWrapper;

    [SerializeField] 
    private AIDecisionTimeInState _aiDecisionTimeInState;
    
    [Header("Positions")] [SerializeField] private Transform _leftPosition;

    [SerializeField] private Transform _rightPosition;

    [Header("Time settings")] [SerializeField]
    private float _idleTime = 3f;

    [SerializeField] private float _idleTimeDifficultyModifier = 0.25f;

    protected override void Initialization()
    {
        base.Initialization();
    }

    /// <summary>
    /// On PerformAction we place the boss at its current side
    /// </summary>
    public override void PerformAction()
    {
        if (CanPerformAction())
        {
            StartAction();
        }

        base.PerformAction();
    }

    private void StartAction()
    {
        // Placement is a direct assignment each time the action runs, so other movement is
        // overwritten on every call. A position matching neither case leaves the transform where
        // it is.
        switch (_iceRavenWrapper.CurrentPosition)
        {
            case AIIceRavenBoss.RavenBossPosition.Left:
                transform.position = _leftPosition.position;
                break;
            case AIIceRavenBoss.RavenBossPosition.Right:
                transform.position = _rightPosition.position;
                break;
        }
    }

    /// <summary>
    /// On exit state we stop all coroutines
    /// </summary>
    public override void OnExitState()
    {
        base.OnExitState();
        StopAllCoroutines();
    }

    protected void OnRestart()
    {
        // Registered with the wrapper's restart event only while enabled, through OnEnable and
        // OnDisable.
        StopAllCoroutines();
    }

    protected virtual void OnEnable()
    {
        _iceRavenWrapper.OnRestartEvent += OnRestart;
    }

    protected virtual void OnDisable()
    {
        _iceRavenWrapper.OnRestartEvent -= OnRestart;
    }
}
