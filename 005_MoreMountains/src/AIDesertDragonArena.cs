/*
 * Runs the arena dragon boss: it switches the dragon's AI brain, controller and colliders on and
 * off, stuns it when its weak spot is hit, spawns shadows while it is stunned, and moves to the
 * next stage each time all shadows of the current stage are killed. Initialize must run before
 * StartFight, because Initialize creates the shadow slot array that RestartShadows and the spawn
 * coroutine use. The shared state is the stage index and the kill counter: ShadowKilled counts
 * kills against shadowsPerStage[_currentStage], and GoToNextStage either sends the brain to
 * RecoverFromStun or ends the fight after the last stage. Restart resets both counters, the storm
 * and the shadows, then hides the dragon after a delay.
 */
using System;
using System.Collections;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Playables;

public class AIDesertDragonArena : MonoBehaviour
{
    /// <summary>
    /// Seconds handed to the RecoverFromStun action when a stage is cleared but more stages remain.
    /// </summary>
    [SerializeField]
    private float _stunRecoveringTime = 3f;
    /// <summary>
    /// Delay between two shadow spawns. With 3 shadows in a stage and the default 0.75, the last
    /// shadow appears 1.5 s after the first.
    /// </summary>
    [SerializeField]
    private float _timeBetweenShadowSpawns = 0.75f;

    /// <summary>
    /// Stage count that ends the fight. With 4, the fourth call to GoToNextStage raises
    /// _currentStage to 4 and EndBossFight runs.
    /// </summary>
    [Space]
    [SerializeField]
    private int _NumberOfStages = 4;

    [HeaderAttribute("References")]
    
    [SerializeField]
    private PlayableDirector _eatYuiTimeline;
    
    [SerializeField]
    private Com.LuisPedroFonseca.ProCamera2D.ShakePreset _cameraShakeEatPreset;
    
    [SerializeField]
    private ShadowStormController _shadowStormController;

    [SerializeField]
    private Animator _animator;

    [SerializeField]
    private AIBrain _brain;

    [SerializeField]
    private CharacterFly _characterFly;

    [SerializeField]
    private BGCharacter _character;

    [SerializeField]
    private BGCorgiController _controller;

    [SerializeField]
    private ParticleSystem _hitPFX;

    [SerializeField]
    private GameObject _desertDragonArena;

    [SerializeField]
    private Transform _spawnOffset;

    [SerializeField]
    private Transform _mouthOffset;

    [SerializeField]
    private GameObject _insideShadowPrefab;

    [SerializeField]
    private Transform _spawnShadowTransform;

    [SerializeField]
    private Vector3 _spawnShadowOffset;

    [SerializeField]
    private AIActionDesertDragonSelectAttack _AIActionSelectAttack;

    [SerializeField]
    private AIActionRecoverFromStun _AIActionRecoverFromStun;

    [SerializeField]
    private GameObject[] _peekingShadowsGameObjects;

    /// <summary>
    /// Shadows to spawn, and to kill, in each stage, indexed by _currentStage. It needs at least
    /// _NumberOfStages entries, because Stun and ShadowKilled read the entry of the current stage.
    /// </summary>
    [HeaderAttribute("Shadow")]
    [SerializeField]
    private int[] shadowsPerStage;

    /// <summary>
    /// Together with _stunPostionOffset, this sets where the stun tween leaves the dragon; see
    /// Stun.
    /// </summary>
    [SerializeField]
    private Transform _stunEndPostion;

    [SerializeField]
    private Transform _stunPostionOffset;
    
    /// <summary>
    /// Its GameObject is shown by Stun and hidden again by Restart.
    /// </summary>
    [SerializeField]
    private Collider2D _stunnedCollider;


    /// <summary>
    /// Settings of the two-step stun tween: a downward DOTween punch, then a move to the resting
    /// point.
    /// </summary>
    [HeaderAttribute("Stunned effect settings")]
    [SerializeField]
    private float _tweenMoveToPositionDuration = 1f;

    [SerializeField]
    private int _tweenPunchVibration = 20;

    [SerializeField]
    private float _tweenPunchElasticity = 0.5f;

    [SerializeField]
    private float _tweenPunchIntensity = 0.5f;

    [SerializeField]
    private float _tweenPunchDuration = 0.75f;
    
    /// <summary>
    /// Colliders switched on by Enable and off by Disable; null entries are skipped.
    /// </summary>
    public Collider2D[] _colliders;
    
    /// <summary>
    /// Kept so that SetInactive_Coroutine can kill a stun tween that is still running when the
    /// fight restarts.
    /// </summary>
    private Sequence stunTweenSequence;

    [SerializeField]
    private BGHealth _health;

    private int _currentStage = 0;

    private Vector3 _direction;

    private Vector3 startPostion;

    private bool _playing = false;

    /// <summary>
    /// Fly speed that Initialize and Enable put back on the CharacterFly component.
    /// </summary>
    private float _originalSpeed = 1.7f;

    private bool _isEnabled = false;

    public int CurrentStage => _currentStage;

    /// <summary>
    /// Every fight starts with the brain, controller and colliders off; StartFight turns them on.
    /// </summary>
    private void Awake()
    {
        Disable();
    }

    public bool IsEnabled => _isEnabled;

    /// <summary>
    /// Slots for the shadows spawned during the current stun, filled by SpawnShadows_Coroutine;
    /// Initialize sizes the array to 4.
    /// </summary>
    private GameObject[] _activeShadows;

    /// <summary>
    /// Kills in the current stage, compared with shadowsPerStage[_currentStage] by ShadowKilled.
    /// </summary>
    private int _shadowCounter = 0;

    /// <summary>
    /// Clears the shadow slots, shows the object and fills any unassigned component references from
    /// the same GameObject. It then sets the slow idle speed and the fly speed and calls
    /// DamageDisabled on the health component. It ends with Disable, so the dragon stays still
    /// until StartFight.
    /// </summary>
    public void Initialize()
    {
        _activeShadows = new GameObject[4];
        for (int i = 0; i < _activeShadows.Length; i++)
        {
            _activeShadows[i] = null;
        }
        gameObject.SetActive(true);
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

        _animator.SetFloat("IdleAnimationSpeed", 0.25f);

        _characterFly.FlySpeed = _originalSpeed;

        _health.DamageDisabled();

        Disable();
    }

    /// <summary>
    /// Turns on movement, the brain in its Idle state and every non-null collider, and records the
    /// current position. TimeInThisState is zeroed so the brain's time in Idle starts from zero.
    /// </summary>
    public void Enable()
    {
        gameObject.SetActive(true);
        AlllowMovement(true);
        _health.DamageDisabled();
        
        _brain.enabled = true;
        _brain.TimeInThisState = 0f;
        _brain.SetBrainActive();
        startPostion = transform.position;
        _brain.TransitionToState("Idle");
        _characterFly.FlySpeed = _originalSpeed;
        _isEnabled = true;
        
        foreach (var col in _colliders)
        {
            if (col != null)
            {
                col.enabled = true;
            }
        }
    }

    /// <summary>
    /// Runs from Awake as well, so _brain and _controller must already be assigned in the
    /// Inspector; the GetComponent fallbacks only run in Initialize.
    /// </summary>
    public void Disable()
    {
        _brain.SetBrainInactive();
        _brain.TimeInThisState = 0f;
        _brain.enabled = false;
        _controller.enabled = false;
        AlllowMovement(false);
        _isEnabled = false;
        foreach (var col in _colliders)
        {
            if (col != null)
            {
                col.enabled = false;
            }
        }
    }
    
    public void StartBossMusic()
    {
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.SetBossMusic(BossMusic.dragon);
        }
    }

    public void PlaySound(string soundName)
    {
        SoundManager.Instance.PlaySound(soundName, gameObject);
    }

    /// <summary>
    /// Movement is only the controller's enabled flag; Enable and Disable switch the brain
    /// separately.
    /// </summary>
    public void AlllowMovement(bool movementAllowed)
    {
        _controller.enabled = movementAllowed;
    }
    
    /// <summary>
    /// Sounds and coroutines are stopped first, so no pending shadow spawn or delayed fight start
    /// runs after the reset. It then zeroes the stage and kill counters, hides the stun collider
    /// and every spawned shadow, raises OnRestartEvent and disables the dragon. The hide coroutine
    /// starts last, because the earlier StopAllCoroutines would otherwise cancel it.
    /// </summary>
    public void Restart()
    {
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.StopAllSoundsOnGameObject(gameObject);
        }
        
        StopAllCoroutines();
        _currentStage = 0;
        _shadowCounter = 0;
        _shadowStormController.Restart();
        _stunnedCollider.gameObject.SetActive(false);
        RestartShadows();
        if(OnRestartEvent!=null)OnRestartEvent();
        Disable();
        StartCoroutine(SetInactive_Coroutine());
    }

    /// <summary>
    /// After 1.5 s it stops the eat timeline, kills the stun tween without jumping it to its end
    /// (Kill(false)), and deactivates the object.
    /// </summary>
    private IEnumerator SetInactive_Coroutine()
    {
        yield return new WaitForSeconds(1.5f);
        _eatYuiTimeline.Stop();
        stunTweenSequence.Kill(false);
        this.gameObject.SetActive(false);
        StopAllCoroutines();
    }

    /// <summary>
    /// Called from EndCutScene. Enable runs at once and again 0.1 s later in StartFight_Coroutine,
    /// which also reactivates the brain and the controller.
    /// </summary>
    public void StartFight()
    {
        Enable();
        AlllowMovement(true);
        StartCoroutine(StartFight_Coroutine());
    }

    /// <summary>
    /// Only deactivates the shadows; the slots keep their references until the next stun overwrites
    /// them.
    /// </summary>
    private void RestartShadows()
    {
        for (int i = 0; i < _activeShadows.Length; i++)
        {
            if (_activeShadows[i] != null)
            {
                _activeShadows[i].SetActive(false);
            }
        }
    }

    private IEnumerator StartFight_Coroutine()
    {
        yield return new WaitForSeconds(0.1f);
        _brain.SetBrainActive();
        _controller.enabled = true;
        Enable();
    }

    /// <summary>
    /// Places the arena root at the given point plus the vector from _spawnOffset to the dragon.
    /// Example: a dragon at (10,0) and _spawnOffset at (12,1) give (-2,-1), so a point of (0,0)
    /// puts the root at (-2,-1).
    /// </summary>
    public void SetSpawnPosition(Vector3 position)
    {
        Vector3 offset = transform.position - _spawnOffset.position;
        _desertDragonArena.transform.position = position + offset;
    }

    /// <summary>
    /// Stops the dragon and freezes every character. It forces the target's bomb to explode,
    /// freezes the target and shakes the camera. It then tweens the mouth onto the target and
    /// starts the eat timeline. The target's GameObject must carry BGCharacterBomb and BGCharacter.
    /// </summary>
    public void EatPlayer()
    {
        Disable();
        Singleton<BGLevelManager>.Instance.FreezeAllCharacters();
        _brain.Target.gameObject.GetComponent<BGCharacterBomb>().ForceBombExplode();
        _brain.Target.gameObject.GetComponent<BGCharacter>().Freeze();
        Com.LuisPedroFonseca.ProCamera2D.ProCamera2DShake.Instance.Shake(_cameraShakeEatPreset);
        SnapHeadToPlayer();
        
        //play timeline at end
        _eatYuiTimeline.Play();
    }

    /// <summary>
    /// Reached from DesertDragonWeakSpot. It puts the brain and animator into the stunned state,
    /// halts movement, shows the stun collider and plays the hit effect. It then queues the punch
    /// and the move, starts the shadow spawns and stops the storm's attacks.
    /// </summary>
    public void Stun()
    {
        _brain.TransitionToState("Stunned");
        _animator.SetTrigger("Stunned");
        AlllowMovement(false);
        _stunnedCollider.gameObject.SetActive(true);
        _hitPFX.Play(true);
        
        stunTweenSequence = DOTween.Sequence();
        //primero creando un pequeño temblor
        Vector3 distanceToPunch = _stunPostionOffset.position - gameObject.transform.position;
        distanceToPunch.z = transform.position.z;
        stunTweenSequence.Append(transform.DOPunchPosition(Vector3.down * _tweenPunchIntensity, _tweenPunchDuration, _tweenPunchVibration, _tweenPunchElasticity, false));
        //y ahora haciendo el movimiento
        Vector3 distanceToStunPosition = _stunEndPostion.position - distanceToPunch;
        stunTweenSequence.Append(transform.DOMove(distanceToStunPosition, _tweenMoveToPositionDuration));
        DOTween.Play(stunTweenSequence);
        
        StartCoroutine(SpawnShadows_Coroutine());
        _shadowStormController.StopAttacks();
    }

    /// <summary>
    /// Takes shadowsPerStage[_currentStage] shadows from BGSpawnSystem, one every
    /// _timeBetweenShadowSpawns seconds. Even indices go to the offset position and odd ones to the
    /// base point. Each shadow is linked back to this dragon so that its kill reaches ShadowKilled,
    /// and its first child and that child's BoxCollider2D are enabled. If nothing is returned, the
    /// slot stays null but the loop still waits.
    /// </summary>
    private IEnumerator SpawnShadows_Coroutine()
    {
        for (int i = 0; i < shadowsPerStage[_currentStage]; i++)
        {
            //initializing all the array positions
            _activeShadows[i] = null;

            _activeShadows[i] = BGSpawnSystem.GetNextObject(_insideShadowPrefab);
            if (_activeShadows[i])
            {
                _activeShadows[i].GetComponent<DesertDragonInsideShadow>().AIDesertDragonArena = this;
                //alternative positions
                if (i % 2 == 0)
                {
                    _activeShadows[i].transform.position = _spawnShadowTransform.position + _spawnShadowOffset;
                }
                else
                {
                    _activeShadows[i].transform.position = _spawnShadowTransform.position;
                }
                _activeShadows[i].gameObject.SetActive(true);
                //lentes de trampa
                _activeShadows[i].transform.GetChild(0).gameObject.SetActive(true);
                _activeShadows[i].transform.GetChild(0).gameObject.GetComponent<BoxCollider2D>().enabled = true;
            }
            yield return new WaitForSeconds(_timeBetweenShadowSpawns);
        }
        
        yield return null;
    }

    /// <summary>
    /// Called through DesertDragonInsideShadow.NotifyShadowKilled. Example: with 3 shadows in the
    /// stage, the third call reaches 3 and moves to the next stage.
    /// </summary>
    public void ShadowKilled()
    {
        _shadowCounter++;
        if (_shadowCounter >= shadowsPerStage[_currentStage])
        {
            _shadowCounter = 0;
            GoToNextStage();
        }
    }

    /// <summary>
    /// Example with _NumberOfStages 4: from stage 2 it moves to 3 and sends the brain to
    /// RecoverFromStun for _stunRecoveringTime seconds, after moving the attack selector on; from
    /// stage 3 it reaches 4 and ends the fight.
    /// </summary>
    public void GoToNextStage()
    {
        _shadowCounter = 0;
        _currentStage++;
        if (_currentStage >= _NumberOfStages)
        {
            _animator.SetTrigger("Idle");
            Disable();
            AlllowMovement(false);
            
            EndBossFight();
        }
        else
        {
            _AIActionRecoverFromStun.SetTimeLength(_stunRecoveringTime);
            _animator.SetTrigger("Idle");
            _brain.TransitionToState("RecoverFromStun");
            _AIActionSelectAttack.NextStage();
        }
    }

    /// <summary>
    /// Also listed in the component's context menu. It stops the boss music, has the arena
    /// controller close the fight and play the ending cutscene, then raises the unlock event and
    /// adds achievement progress.
    /// </summary>
    [ContextMenu("END BOSS TEST")]
    private void EndBossFight()
    {
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.StopBossMusic();
        }
        DesertDragonArenaController.Instance.EndBossFight();
        MMEventManager.TriggerEvent(new UnlockablesEvent("DesertDragon", UnlockableEventType.Simple, true, 1));
        JALVIBEX.ConsoleManagers.Achievements.AchievementsManager.Instance.UpdateAchievementProgress(YesterMorrowAchievements.GUARDIAN_RESTORED, 1);
    }

    /// <summary>
    /// Tweens the dragon over 0.5 s so its mouth point lands on the target, keeping the dragon's z.
    /// Example: a mouth 1 unit right of the pivot and a target at (4,2) move the pivot to (3,2).
    /// </summary>
    private void SnapHeadToPlayer()
    {
        //pegar cara del dragon en la de player
        Vector3 distanceDragonMouth = _mouthOffset.position - transform.position;
        Vector3 mouthPostion = _brain.Target.position - distanceDragonMouth;
       
        mouthPostion.z = transform.position.z;
        gameObject.transform.DOMove(mouthPostion, 0.5f);
    }

    /// <summary>
    /// The target must carry a BGCharacter; the dragon's object name is passed along with it.
    /// </summary>
    public void KillPlayer()
    {
        BGCharacter _player = _brain.Target.gameObject.GetComponent<BGCharacter>();
        LevelManager.Instance.KillPlayer(_player, gameObject.name, true);
    }

    /// <summary>
    /// Raised by Restart after the shadows are hidden; the null check in Restart skips it when
    /// nothing is subscribed.
    /// </summary>
    public Action OnRestartEvent;
}
