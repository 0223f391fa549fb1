/*
 * Runs the ice raven boss fight as a sequence of stages driven by an AIBrain state machine.
 * StartFight wakes the boss, and after a short delay it also turns on the controller and attack
 * triggers; the Start...Attack methods only switch brain states by name. Each Stomped call
 * advances _currentStage through GoToNextStage, which opens that stage's breakable ground or, past
 * the last stage, ends the fight. RecoverFromStomp then flies the boss to the matching recover
 * position or, at the last stage, sends it into BreakArmorAndStun, and Stun spawns pooled shadows
 * whose kills, counted by ShadowKilled, advance the stage again. Restart rewinds all of this and,
 * one second later, raises OnRestartEvent so the arena triggers clear their timers.
 */
using System;
using System.Collections;
using JALVIBEX.ConsoleManagers.Achievements;
using Com.LuisPedroFonseca.ProCamera2D;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using Random = UnityEngine.Random;

public class AIIceRavenBoss : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private Animator _animator;
    [SerializeField] private AIBrain _brain;
    [SerializeField] private CharacterFly _characterFly;
    [SerializeField] private BGCharacter _character;
    [SerializeField] private BGCorgiController _controller;
    [SerializeField] private BGHealth _health;
    [SerializeField] private FollowObject _followObject;
    [SerializeField] private IceRavenTopPhaseTrigger _topPhaseTrigger;
    [SerializeField] private IceRavenCameraBoundariesController _cameraBoundariesController;
    [SerializeField] private IceRavenBossArenaFallCollisions _fallCollisions;
    [SerializeField] private AIActionRavenBossRecoverFromStomp _aiActionRecoverFromStomp;
    [SerializeField] private AIActionIceRavenBossSelectAttackTop _aiActionSelectAttackTop;
    [SerializeField] private IceRavenStagesBeakingGroundController _stagesGroundController;
    [SerializeField] private GameObject _insideShadowPrefab;
    [SerializeField] private Transform _spawnShadowTransform;
    [SerializeField] private ProCamera2DCinematics _fallCinematic;
    [SerializeField] private GameObject _ravenAttacksTriggers;
    [SerializeField] private ParticleSystem _breakArmorPFX;
    [SerializeField] private ShakePreset _cameraShakePreset;
    [SerializeField] private GameObject _IceRavenBossWrapper;
    [Header("SFX")]
    [SerializeField] private string _flyStartSFX;
    [SerializeField] private string _flyStopSFX;

    [Header("Colliders")]
    [SerializeField] private Collider2D _stunnedCollider;
    [SerializeField] private Collider2D _hitbox;
    [SerializeField] private GameObject[] _damageColliders;
    [SerializeField] private Transform[] _recoverStagePositions;
    [SerializeField] private Transform _stunnedDefeatedPostion;
    public Collider2D[] _colliders;
    
    [Space]
    [Header("Armor")]
    [SerializeField] private GameObject[] _iceArmor;
    
    [Header("Shadow")]
    [SerializeField] private int _numberShadowInsideRaven;
    [SerializeField] private float _timeBetweenShadowSpawns = 0.75f;
    [SerializeField] private Vector3 _spawnShadowOffset;
    
    [Header("Offsets")]
    [SerializeField] private Transform _spawnOffset;
    [SerializeField] private Transform _mouthOffset;
    
    [Space]
    [Header("Settings")]
    [SerializeField] int _NumberOfStages = 4;
    [SerializeField] private Transform _spawnPosition;
    [SerializeField] private float _originalSpeed = 3.5F;
    
    /// <summary>
    /// Stage index: 0 after Restart, raised by one per GoToNextStage call up to _NumberOfStages -
    /// 1; it also selects the _iceArmor piece, the stage ground, the camera boundaries and, minus
    /// one, the recover position.
    /// </summary>
    private int _currentStage;
    
    
    private Vector3 startPostion;

    private Vector3 _direction;
    private bool _playing;
    private bool _isEnabled;
    /// <summary>
    /// Raised one second after Restart, just before the boss object is deactivated; the arena
    /// triggers hook their Reset to it while they are enabled.
    /// </summary>
    public Action OnRestartEvent;
    public enum RavenBossPosition
    {
        Left = 0,
        Right = 1,
        Middle = 2
    }
    
    /// <summary>
    /// Pooled shadows from the last Stun, kept so Restart can hide them; each spawn overwrites its
    /// slot.
    /// </summary>
    private GameObject[] _activeShadows;
    public AIBrain Brain => _brain;
    public int CurrentStage => _currentStage;
    public RavenBossPosition CurrentPosition;
    public bool IsTopPhase { get; private set; }
    public bool IsRecovering { get; private set; }
    /// <summary>
    /// Kills counted during the current stun; cleared when it reaches _numberShadowInsideRaven and
    /// by Restart.
    /// </summary>
    private int _shadowCounter;
    private Coroutine _spawnShadowsCoroutine;
    /// <summary>
    /// Read by the ladder trigger to hold off the bidirectional ladder attack while set; this class
    /// never writes it.
    /// </summary>
    public bool IsTransitionToProjectileAttack { get; set; }
    private void Awake()
    {
        // The boss starts dormant, with brain inactive, controller off and attack triggers and
        // colliders disabled, until Enable or StartFight.
        Disable();
    }

    public bool IsEnabled => _isEnabled;

    public void Initialize()
    {
        // Initialize must run before Stun or Restart, because SpawnShadows_Coroutine and
        // RestartShadows both index this array.
        _activeShadows = new GameObject[4];
        
        for (int i = 0; i < _activeShadows.Length; i++)
        {
            _activeShadows[i] = null;
        }
        
        this.gameObject.SetActive(true);
        // Only these five references fall back to components on this object; _health and the other
        // references must be assigned in the inspector.
        if (_animator == null) { _animator = GetComponent<Animator>(); }
        if (_characterFly == null) { _characterFly = GetComponent<CharacterFly>(); }
        if (_brain == null) { _brain = GetComponent<AIBrain>(); }
        if (_character == null) { _character = GetComponent<BGCharacter>(); }
        if (_controller == null) { _controller = GetComponent<BGCorgiController>(); }
        
        _characterFly.FlySpeed = _originalSpeed;
        
        _health.DamageDisabled();
        
        Disable();
        
    }

    public void Enable()
    {
        this.gameObject.SetActive(true);
        AllowMovement(true);
        _health.DamageDisabled();
        _brain.enabled = true;
        _brain.TimeInThisState = 0f;
        _brain.SetBrainActive();
        startPostion = this.transform.position;
        // Enable restarts the brain in Idle but leaves the CorgiController disabled; StartFight
        // turns the controller on 0.1 seconds later.
        _brain.TransitionToState("Idle");
        _characterFly.FlySpeed = _originalSpeed;
        _isEnabled = true;
        
        // Null entries in _colliders are skipped, so empty inspector slots are tolerated.
        foreach (Collider2D collider in _colliders)
        {
            if (collider!=null)
            {
                collider.enabled = true;
            }
            
        }
    }

    public void Disable()
    {
        // Disable leaves the GameObject active; only SetInactive_Coroutine deactivates it.
        _brain.SetBrainInactive();
        _brain.TimeInThisState = 0f;
        
        _controller.enabled = false;
        AllowMovement(false);
        _isEnabled = false;
        _ravenAttacksTriggers.SetActive(false);

        foreach (Collider2D collider in _colliders)
        {
            if (collider!=null)
            {
                collider.enabled = false;
            }
            
        }
    }

    public void AllowMovement(bool movementAllowed)
    {
    }

    public void Restart()
    {
        
        if (PersistentSingleton<SoundManager>.Instance != null)
        {
            PersistentSingleton<SoundManager>.Instance.StopAllSoundsOnGameObject(gameObject);
        }
        _currentStage = 0;
        _topPhaseTrigger.Reset();
        _cameraBoundariesController.Reset();
        _fallCollisions.EnableCollisions();
        _ravenAttacksTriggers.SetActive(false);
        _followObject.enabled = false;
        _shadowCounter = 0;
        
        // The shadow spawner is stopped before RestartShadows, so no shadow is activated after the
        // existing ones are hidden.
        if (_spawnShadowsCoroutine != null)
        {
            StopCoroutine(_spawnShadowsCoroutine);
            _spawnShadowsCoroutine = null;
        }
        RestartShadows();

        // Every armor piece is shown again, undoing BreakIceArmor.
        for (int i = 0; i < _iceArmor.Length; i++)
        {
            _iceArmor[i].SetActive(true);
        }
        
        Disable();
        
        // StartCoroutine needs this GameObject active; the coroutine waits one second before
        // raising OnRestartEvent, hiding the boss and moving its wrapper.
        StartCoroutine(SetInactive_Coroutine());
        
    }

    public void UseCameraCinematic()
    {
        _fallCinematic.Play();
    }

    public void StopCameraCinematic()
    {
        _fallCinematic.Stop();
    }
    
    public void StartIceSpikesWaveAttack()
    {
        _brain.TransitionToState("IceSpikesWaveAttack");
    }
    
    public void StartWindGashAttack()
    {
        _brain.TransitionToState("WindGashAttack");
    }
    
    public void StartIceProjectilesAttack()
    {
        _brain.TransitionToState("IceProjectilesAttack");
    }
    
    public void StartBidirectionalLadderAttack()
    {
        _brain.TransitionToState("OnBidirectionalLadderAttack");
    }

    public void StartIceSpikesOnGroundAttack()
    {
        _brain.TransitionToState("IceSpikesGroundAttack");
    }

    public void SetRecovering(bool recovering)
    {
        IsRecovering = recovering;
    }

    private IEnumerator SetInactive_Coroutine()
    {
        yield return new WaitForSeconds(1f);

        OnRestartEvent?.Invoke();
        
        _stagesGroundController.Restart();
        
        _character.Face(Character.FacingDirections.Right);
        this.gameObject.SetActive(false);

        // The wrapper goes to _spawnPosition plus the boss's offset from _spawnOffset: with the
        // boss at (10, 5) and _spawnOffset at (8, 5) the offset is (2, 0), so the wrapper lands at
        // _spawnPosition + (2, 0).
        var distanceFromCurrentPositionToSpawnOffset = gameObject.transform.position - _spawnOffset.position;
        
        _IceRavenBossWrapper.transform.position = _spawnPosition.position + distanceFromCurrentPositionToSpawnOffset;
        StopAllCoroutines();
        
    }

    public void StartFight()
    {
        Enable();
        AllowMovement(true);
        // Enable has already put the brain in Idle; the coroutine adds the controller and attack
        // triggers 0.1 seconds later.
        StartCoroutine(StartFight_Coroutine());
        
        if (PersistentSingleton<SoundManager>.Instance != null)
        {
            PersistentSingleton<SoundManager>.Instance.PlaySound(_flyStartSFX, this.gameObject);
        }
    }

    private IEnumerator StartFight_Coroutine()
    {
        yield return new WaitForSeconds(0.1f);
        _brain.SetBrainActive();
        _controller.enabled = true;
        _ravenAttacksTriggers.SetActive(true);
    }

    public void GoToNextStage()
    {
        // With the default 4 stages, the call made at stage 3 ends the fight; calls at stages 0 to
        // 2 open that stage's breakable ground and then move to stages 1 to 3.
        if (_currentStage >= _NumberOfStages - 1)
        {
            _animator.SetTrigger("Idle");
            Disable();
            AllowMovement(false);
            EndBossFight();
            return;
        }

        _stagesGroundController.EnableBreakableGround(_currentStage);
        _currentStage++;
        _aiActionSelectAttackTop.ResetStage();
    }

    public void TriggerTopPhase()
    {
        // IsTopPhase is cleared again by ResetTopPhase or Stomped.
        IsTopPhase = true;
        _aiActionSelectAttackTop.ResetStage();
        _brain.TransitionToState("StartTopPhase");
    }

    public void ResetTopPhase()
    {
        IsTopPhase = false;
        _topPhaseTrigger.Reset();
        _brain.TransitionToState("Idle");
    }

    public void Stomped()
    {
        if (PersistentSingleton<SoundManager>.Instance != null)
        {
            PersistentSingleton<SoundManager>.Instance.PlaySound("raven_scream_hurt", this.gameObject);
        }
        // Vertical camera smoothing is zeroed for the fall; RecoverFromStomp restores the
        // GameManager value.
        BGLevelManager.Instance.Camera2d.VerticalFollowSmoothness = 0f;
        // Fall collisions go off and FollowObject comes on while the boss drops; RecoverFromStomp
        // reverses both.
        _fallCollisions.DissableCollisions();
        _followObject.enabled = true;
        _hitbox.gameObject.SetActive(false);

        for (int i = 0; i < _damageColliders.Length; i++)
        {
            _damageColliders[i].SetActive(false);
        }
        
        if (PersistentSingleton<SoundManager>.Instance != null)
        {
            PersistentSingleton<SoundManager>.Instance.PlaySound(_flyStopSFX, this.gameObject);
        }
        
        IsTopPhase = false;
        _ravenAttacksTriggers.SetActive(false);
        
        // Fly is reset first so a still-pending Fly trigger cannot win over Stomped in the
        // animator.
        _animator.ResetTrigger("Fly");
        _animator.SetTrigger("Stomped");
        _brain.TransitionToState("Stomped");

        // GoToNextStage runs before the boundaries are set, so the camera gets the incremented
        // stage; at the last stage it ends the fight instead and _currentStage stays unchanged.
        GoToNextStage();
        _cameraBoundariesController.EnableStageBoundaries(_currentStage);
        _cameraBoundariesController.EnableTopPhaseBoundaries(false);

    }

    public void RecoverFromStomp()
    {
        ShakeCamera();

        StopCameraCinematic();
        
        BGLevelManager.Instance.Camera2d.VerticalFollowSmoothness = GameManager.Instance.CameraVerticalFollowSmoothness;
        
        _fallCollisions.EnableCollisions();
        _followObject.enabled = false;
        _topPhaseTrigger.Reset();
        _cameraBoundariesController.EnableTopPhaseBoundaries(true);
        _ravenAttacksTriggers.SetActive(true);

        if (PersistentSingleton<SoundManager>.Instance != null)
        {
            PersistentSingleton<SoundManager>.Instance.PlaySound(_flyStartSFX, this.gameObject);
        }

        // At the last stage the boss skips the recover flight and goes straight to
        // BreakArmorAndStun.
        if (_currentStage >= _NumberOfStages - 1)
        {
            _animator.SetTrigger("Fly");
            _brain.TransitionToState("BreakArmorAndStun");
            return;
        }
        
        // Stomped has already advanced the stage, so the position is indexed with _currentStage -
        // 1: after the first stomp the stage is 1 and slot 0 is used. This needs a stage of at
        // least 1, so RecoverFromStomp must follow a Stomped call.
        _aiActionRecoverFromStomp.SetRecoverPosition(_recoverStagePositions[_currentStage - 1].position);
        _animator.SetTrigger("Fly");
        _brain.TransitionToState("RecoverFromStomp");
        
    }

    public void BreakIceArmor()
    {
        _breakArmorPFX.Play(true);

        if (PersistentSingleton<SoundManager>.Instance != null)
        {
            PersistentSingleton<SoundManager>.Instance.PlaySound("raven_ice_armor_crash", this.gameObject);
        }
        
        if (_currentStage >= _NumberOfStages - 1)
        {
            for (int i = 0; i < _iceArmor.Length; i++)
            {
                _iceArmor[i].SetActive(false);
            }
            
            return;
        }

        // All pieces are hidden and only the current stage's piece is shown again: at stage 2 only
        // _iceArmor[2] stays active. _iceArmor therefore needs an entry for every stage before the
        // last.
        for (int i = 0; i < _iceArmor.Length; i++)
        {
            _iceArmor[i].SetActive(false);
        }
        
        _iceArmor[_currentStage].SetActive(true);

    }

    public void ShakeCamera()
    {
        ProCamera2DShake.Instance.Shake(_cameraShakePreset);
    }

    public void ShadowKilled()
    {
        // Once _numberShadowInsideRaven kills are counted, the counter wraps to 0 and the stage
        // advances; with 4 shadows, the fourth kill advances it.
        _shadowCounter++;
        if (_shadowCounter >= _numberShadowInsideRaven)
        {
            _shadowCounter = 0;
           GoToNextStage();
        }
    }

    public void Stun()
    {
        if (PersistentSingleton<SoundManager>.Instance != null)
        {
            PersistentSingleton<SoundManager>.Instance.PlaySound("raven_moaning", this.gameObject);
        }
        _brain.TransitionToState("Stunned");
        _animator.SetTrigger("Defeated");
        // Keeping the coroutine handle lets Restart stop the spawner mid-run.
        this.gameObject.transform.position = _stunnedDefeatedPostion.position;
        _spawnShadowsCoroutine = StartCoroutine(SpawnShadows_Coroutine());
    }

    private IEnumerator SpawnShadows_Coroutine()
    {
        // One shadow spawns every _timeBetweenShadowSpawns seconds, with a wait after the last one
        // too: 4 shadows at 0.75 seconds appear at 0, 0.75, 1.5 and 2.25 seconds, and the
        // coroutine ends near 3 seconds.
        for (int i = 0; i < _numberShadowInsideRaven; i++)
        {
            _activeShadows[i] = null;
            _activeShadows[i] = BGSpawnSystem.GetNextObject(_insideShadowPrefab, false);

            // The pool may return nothing; that slot stays null and the loop still waits before
            // the next spawn.
            if (_activeShadows[i])
            {
                // Gives each shadow a reference back to this boss.
                _activeShadows[i].GetComponent<RavenBossInsideShadow>().AIIceRavenBoss = this;

                // Even indices use the offset point and odd ones the bare spawn transform, so
                // successive shadows alternate between two spots.
                if (i % 2 == 0)
                {
                    _activeShadows[i].transform.position = _spawnShadowTransform.position + _spawnShadowOffset;
                }
                else
                {
                    _activeShadows[i].transform.position = _spawnShadowTransform.position;
                }

                _activeShadows[i].gameObject.SetActive(true);
                _activeShadows[i].transform.gameObject.SetActive(true);
                _activeShadows[i].transform.gameObject.GetComponent<BoxCollider2D>().enabled = true;
            }
            yield return new WaitForSeconds(_timeBetweenShadowSpawns);
        }

        yield return null;
    }

    private void RestartShadows()
    {
        // RestartShadows only deactivates the shadows; the references stay in their slots until
        // the next Stun overwrites them.
        for (int i = 0; i < _activeShadows.Length; i++)
        {
            if (_activeShadows[i] != null)
            {
                _activeShadows[i].SetActive(false);
            }
        }
    }
    
    private void EndBossFight()
    {
        // Reached only from GoToNextStage at the last stage; it ends the arena fight, raises the
        // unlock event and adds one to the achievement's progress.
        IceRavenBossArenaController.Instance.EndBossFight();

        MMEventManager.TriggerEvent(new UnlockablesEvent("IceRavenKing", UnlockableEventType.Simple, true,1));
        AchievementsManager.Instance.UpdateAchievementProgress(
            YesterMorrowAchievements.BROKEN_WINGS,
            1
        );

    }

    public void SetBossMusic()
    {
        if (PersistentSingleton<SoundManager>.Instance != null)
        {
            PersistentSingleton<SoundManager>.Instance.SetBossMusic(BossMusic.raven);
        }
    }

    public void StopBossMusic()
    {
        if (PersistentSingleton<SoundManager>.Instance != null)
        {
            PersistentSingleton<SoundManager>.Instance.StopBossMusic();
        }
    }

    public void PlaySound(string soundName)
    {
        PersistentSingleton<SoundManager>.Instance.PlaySound(soundName, gameObject);
    }
}
