/*
 * Runs a multi-stage flying boss through its AIBrain state machine. The arena calls Initialize,
 * which leaves the boss inert, and then StartFight, which after a short delay enables the brain,
 * colliders and side triggers and enters RecoverForNextWave. Each GoToNextStage call advances a
 * stage counter until the last stage, which instead moves to Dead and runs the outro, unlock,
 * achievement and music stop. Side triggers ask CanRamAttack before calling StartRamAttack, and
 * the chains trigger latches the player-on-chains status. Restart clears stage and flags, notifies
 * OnRestartEvent listeners, refills health, disables the boss and deactivates the object one
 * second later.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using JALVIBEX.ConsoleManagers.Achievements;

using System;
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class AITormentorBoss : MonoBehaviour
{
    // === References ===
    [Header("References")]
    [SerializeField] private Animator _animator;
    [SerializeField] private AIBrain _brain;
    [SerializeField] private CharacterFly _characterFly;
    [SerializeField] private BGCharacter _character;
    [SerializeField] private BGCorgiController _controller;
    [SerializeField] private ShakeCamera _cameraShake;
    [SerializeField] private BGHealth _health;
    [SerializeField] private TormentorDamageController _damageController;
    [SerializeField] private AIActionTormentorSelectAttack _selectAttack;
    [SerializeField] private AIActionTormentorRamAttack _ramAttack;
    [SerializeField] private GameObject _tormentorWrapper;
    [SerializeField] private ClimbingChaingsTrigger _climbingChainsTrigger;

    /// <summary>
    /// Shown or hidden together by SetSideTriggersEnabled: shown when the fight starts, hidden on
    /// Restart and at the end of the fight.
    /// </summary>
    [SerializeField] private RamSidesTrigger[] _ramTriggers;
    /// <summary>
    /// Every entry is turned off on each stage advance that does not end the fight.
    /// </summary>
    [SerializeField] private EnergyLightLantern[] _lanterns;
    /// <summary>
    /// Moved to the boss's position when the fight ends.
    /// </summary>
    [SerializeField] private Transform _positionAtDeath;
    [SerializeField] private TormentorEnergyShield _energyShield;

    [Space]
    [SerializeField] private Transform _spawnOffset;

    // === Stages ===
    [Space]
    [SerializeField] private int _NumberOfStages = 4;

    // === Private Variables ===
    [SerializeField] private float _originalSpeed = 3.5f;
    [Space]
    public Collider2D[] _colliders;

    Vector3 startPostion;

    // Status
    private bool _recovering;
    /// <summary>
    /// Changed only through SetRecovering and cleared by Restart.
    /// </summary>
    public bool IsRecovering => _recovering;

    // === Public Access ===
    public Action OnRestartEvent;

    private int _currentStage;
    public int CurrentStage => _currentStage;

    private Vector3 _direction;

    private bool _isEnabled;
    public bool IsEnabled => _isEnabled;

    private bool _playing;
    /// <summary>
    /// Set by the chains trigger once its hold timer fires. In this class it is cleared only by
    /// Restart.
    /// </summary>
    private bool _playerOnChains;
    public AIBrain Brain => _brain;

    #region Initialization

    private void Awake()
    {
    }

    /// <summary>
    /// Activates the object and fills any missing animator, fly, brain, character and controller
    /// references from the same GameObject. Health, damage and trigger references are not looked
    /// up. The call ends in Disable, so the boss stays idle until Enable or StartFight.
    /// </summary>
    public void Initialize()
    {
        this.gameObject.SetActive(true);

        if (_animator == null)
        {
            _animator = GetComponent<Animator>();
        }

        if (_characterFly == null)
        {
            _characterFly = GetComponent<CharacterFly>();
        }

        if (_brain == null)
        {
            _brain = GetComponent<AIBrain>();
        }

        if (_character == null)
        {
            _character = GetComponent<BGCharacter>();
        }

        if (_controller == null)
        {
            _controller = GetComponent<BGCorgiController>();
        }

        _characterFly.FlySpeed = _originalSpeed;

        Disable();
    }


    /// <summary>
    /// Zeroes the brain's state time and enters SelectAttack. When called from
    /// StartFight_Coroutine, that state is replaced right afterwards by RecoverForNextWave.
    /// </summary>
    public void Enable()
    {

        this.gameObject.SetActive(true);
        AllowMovement(true);
        _brain.enabled = true;
        _brain.TimeInThisState = 0;
        _brain.SetBrainActive();
        startPostion = this.transform.position;
        _brain.TransitionToState("SelectAttack");
        _characterFly.FlySpeed = _originalSpeed;

        _isEnabled = true;

        if (PersistentSingleton<SoundManager>.Instance != null)
        {
            PersistentSingleton<SoundManager>.Instance.SetBossMusic(BossMusic.tormentor);
        }

        foreach (Collider2D c in _colliders)
        {
            if (c != null)
            {
                c.enabled = true;
            }

        }
    }

    public void Disable()
    {
        _brain.SetBrainInactive();
        _brain.TimeInThisState = 0;
        AllowMovement(false);
        _isEnabled = false;

        foreach (Collider2D c in _colliders)
        {
            if (c != null)
            {
                c.enabled = false;
            }

        }

    }

    public void AllowMovement(bool movementAllowed)
    {
    }

    /// <summary>
    /// The order is: stop sounds, clear state, notify listeners, refill health and reset damage.
    /// Only then are the brain, colliders and side triggers switched off. Deactivation is deferred
    /// to the coroutine.
    /// </summary>
    public void Restart()
    {
        if (PersistentSingleton<SoundManager>.Instance != null)
        {
            PersistentSingleton<SoundManager>.Instance.StopAllSoundsOnGameObject(this.gameObject);
        }

        _currentStage = 0;
        _playing = false;
        _playerOnChains = false;
        _recovering = false;

        OnRestartEvent?.Invoke();

        _health.RefillHealth();

        _damageController.Restart();

        Disable();

        SetSideTriggersEnabled(false);

        // After one second this resets the animator parameters, deactivates the object and stops
        // any remaining coroutines on it.
        this.StartCoroutine(SetInactive_Coroutine());
    }

    /// <summary>
    /// Returns true only while the boss is enabled and the brain is in ChasePlayer, so a ram never
    /// starts from another state.
    /// </summary>
    public bool CanRamAttack()
    {
        if (!_isEnabled)
        {
            return false;
        }
        if(_brain.CurrentState.StateName != "ChasePlayer")
        {
            return false;
        }
        return true;
    }

    public void SetRecovering(bool recovering)
    {
        _recovering = recovering;
    }

    public void StartRamAttack(bool rightDirection)
    {
        // The direction is set before the transition to RamAttack.
        _ramAttack.SetDirection(rightDirection);
        _brain.TransitionToState("RamAttack");
    }

    public void SetSideTriggersEnabled(bool enabled)
    {
        for (int i = 0; i < _ramTriggers.Length; i++)
        {
            _ramTriggers[i].gameObject.SetActive(enabled);
        }
    }

    /// <summary>
    /// Both must hold: the trigger's live overlap flag and the latched status set when the hold
    /// timer fired.
    /// </summary>
    public bool IsPlayerOnChains()
    {
        if (_climbingChainsTrigger.IsOnChains() && _playerOnChains)
        {
            return true;
        }
        return false;
    }

    public void SetPlayerOnChainsStatus(bool status)
    {
        _playerOnChains = status;
    }

    public void TurnOffLanterns()
    {
        for (int i = 0; i < _lanterns.Length; i++)
        {
            _lanterns[i].TurnOff();
        }

    }
    #endregion

    #region Boss Actions


    /// <summary>
    /// With _NumberOfStages 4, calls made at stages 0, 1 and 2 advance to 1, 2 and 3. The call made
    /// at stage 3 passes the check (3 &gt;= 3) and ends the fight instead.
    /// </summary>
    public void GoToNextStage()
    {
        if (_currentStage >= _NumberOfStages - 1)
        {
            if (PersistentSingleton<SoundManager>.Instance != null)
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound("tormentor_defeated", this.gameObject);
            }

            AllowMovement(false);
            // Dead is entered first, then the outro runs, and only afterwards is the brain
            // deactivated.
            _brain.TransitionToState("Dead");
            EndBossFight();
            Disable();
            return;
        }

        TurnOffLanterns();

        _currentStage++;
        _brain.TransitionToState("RecoverForNextWave");
        _selectAttack.NextStage();
    }

    public void FacePlayer()
    {
        // Flips only when the target is on the side the boss is not facing. Equal x positions
        // never cause a flip.
        if ((transform.position.x > _brain.Target.transform.position.x && _character.IsFacingRight) || (transform.position.x < _brain.Target.transform.position.x && !_character.IsFacingRight))
        {
            _character.Flip();
        }
    }
    #endregion

    #region MonoBehavior
    IEnumerator SetInactive_Coroutine()
    {

        yield return new WaitForSeconds(1);

        Helpers.ResetParameters(_animator);
        this.gameObject.SetActive(false);
        StopAllCoroutines();
    }

    public void StartFight()
    {
        StartCoroutine(StartFight_Coroutine());        
    }

    IEnumerator StartFight_Coroutine()
    {
        // The 0.1 second wait places activation one frame batch after Initialize, which ended in
        // Disable.
        yield return new WaitForSeconds(.1f);

        AllowMovement(true);
        _brain.SetBrainActive();
        _controller.enabled = true;

        Enable();
        SetSideTriggersEnabled(true);
        _brain.TransitionToState("RecoverForNextWave");
    }

    public void SetSpawnPosition(Vector3 position)
    {
        // The offset is the boss position minus _spawnOffset. For example, with the boss at (5,2)
        // and _spawnOffset at (5,0), the wrapper goes to position + (0,2).
        Vector3 distanceOffset = transform.position - _spawnOffset.position;
        _tormentorWrapper.transform.position = position + distanceOffset;
    }

    #endregion

    public void CameraShake()
    {
        _cameraShake.Shake();
    }

    /// <summary>
    /// Disables the shield, records the death position, hides the side triggers, plays the outro
    /// cutscene, sends the unlock event, adds 1 to achievement progress and stops the boss music.
    /// </summary>
    void EndBossFight()
    {
        _energyShield.Disable();
        _positionAtDeath.position = transform.position;
        SetSideTriggersEnabled(false);
        Singleton<CutScenesManager>.Instance.PlayCutscene(CutScenesID.TormentorOutro);
        MMEventManager.TriggerEvent(new UnlockablesEvent("Tormentor", UnlockableEventType.Simple, true, 1));
        AchievementsManager.Instance.UpdateAchievementProgress(YesterMorrowAchievements.LIKE_A_FLY_BEATING_A_SPIDER, 1);

        if (PersistentSingleton<SoundManager>.Instance != null)
        {
            PersistentSingleton<SoundManager>.Instance.StopBossMusic();
        }
    }
}
