using System;
using System.Collections;
using System.Collections.Generic;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

/// <summary>
/// This class controls the Grandmaster boss based AI agent logic, it's possible states and 
/// movement.
/// </summary>
public class AIGrandmasterBoss : MonoBehaviour
{
    //PROPERTIES

    [Space]
    [SerializeField] private int _NumberOfStages = 4;

    [SerializeField] private float _originalSpeed = 3.5f;


    [SerializeField] private float _teleportTime = 0.5f;

    private bool _isDefeated = true;
    public bool IsVulnerable => _isVulnerable;
    public bool IsDefeated => _isDefeated;
    public int CurrentStage => _currentStage;

    public bool IsEnabled => _isEnabled;

    public float TeleportTime => _teleportTime;

    public AIBrain Brain => _brain;


    //--References--\\

    [Header("References")]

	[SerializeField] private Animator _animator = null;

    [SerializeField] private AIBrain _brain = null;

    [SerializeField] private CharacterFly _characterFly;
    [SerializeField] private BGCharacter _character;
    [SerializeField] private BGCorgiController _controller;

    [SerializeField] private GameObject _grandmasterWrapper;
    [SerializeField] private SpriteRenderer _grandmasterSpriteRenderer;
    [SerializeField] private NodesController _nodesController;
    
    [SerializeField] private GrandmasterLocationGlitchController _locationGlitchController;
    [SerializeField] private GrandmasterUltimateAttackController _ultimateAttackController;
    [SerializeField] private GrandMasterArenaPlatformsController _platformsController;

    [SerializeField] private DissolveEffect dissolveEffect;

    [SerializeField] private ShakeCamera _shakeCamera;

    [SerializeField] private GrandMasterShieldFX _shieldFX;
    [SerializeField] private ParticleSystem _hitPFX;

    [Space]
    [SerializeField] private AIActionGrandmasterSelectAttack _selectAttack;

    [SerializeField] private AIActionSelectSummonedAttack _selectSummonedAttack;

    [SerializeField] private AIActionTransitionToVulnerable _transitionToVulnerable;

    [Space]
    [SerializeField] private Transform _spawnOffset;

    [Space]
    public Collider2D[] _colliders;

    //--INTERNAL-PROPERTIES--\\

    private Vector3 startPostion;

    /// <summary>
    /// Zero-based stage index. With _NumberOfStages at 4 it runs 0 to 3, matching the four islands
    /// in ChangeGlitchLocation. Any other value picks no location.
    /// </summary>
    private int _currentStage;

    private Vector3 _direction;

    private bool _isEnabled;

    private bool _playing;

    public Action OnRestartEvent;

    private bool _playerOnChains;

    private bool _isVulnerable = false;


    //--METHODS--\\

    private void Awake()
    {
    }

    /// <summary>
    /// This functions initializes all the components needed for the AI to work correctly at the beggining of the level.
    /// It mainly just gets all the components.
    /// </summary>
    public void Initialize()
    {

        //sets this game object as active so it can be called to play
        gameObject.SetActive(true);

		//get animator
		if (_animator == null)
        {
            // Each reference is only fetched from this GameObject when the inspector left it
            // empty.
            _animator = GetComponent<Animator>();
        }

        //get characterfly for movement
        if (_characterFly == null)
        {
            _characterFly = GetComponent<CharacterFly>();
        }

        //get brain for creating the AI Logic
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
        // Initialize always ends disabled, with the brain inactive and colliders off. Enable or
        // StartFight must be called before the boss acts.
        Disable();

    }

    /// <summary>
    /// This function enables the boss fight so the player can play the fight and the grandmaster
    /// starts selecting its attacks
    /// </summary>
    public void Enable(){

        gameObject.SetActive(true);

        AllowMovement(true);


        _brain.enabled = true;
        // Cleared before activating so SelectAttack doesn't inherit time counted in an earlier
        // state.
        _brain.TimeInThisState = 0;
        _brain.SetBrainActive();
        startPostion = transform.position;

        _brain.TransitionToState("SelectAttack");

        _characterFly.FlySpeed = _originalSpeed;

        _isEnabled = true;

        // Null entries in the inspector array are skipped here and in Disable.
        foreach (Collider2D colider in _colliders)
        {
            if (colider != null)
            {
                colider.enabled = true;
            }
        }
    }

    /// <summary>
    /// This functions disables the boss fight so it can be played later
    /// </summary>
    public void Disable()
    {

        _brain.SetBrainInactive();
        _brain.TimeInThisState = 0;
        AllowMovement(false);
        _isEnabled = false;

        foreach (Collider2D colider in _colliders)
        {
            if (colider != null)
            {
                colider.enabled = false;
            }
        }
    }

    /// <summary>
    /// This function allows movement in case we want to change the board, spawn someone or don't let the
    /// boss move to not break the position of alink projectiles
    /// </summary>
    /// <param name="movementAllowed"></param>
    public void AllowMovement(bool movementAllowed)
    {
    }


    /// <summary>
    /// This function turns off the boss if the scene is restarted
    /// </summary>
    public void Restart()
    {
        _currentStage = 0;
        _playing = false;
        _playerOnChains = false;
        _isVulnerable = false;
        _grandmasterSpriteRenderer.enabled = false;
        // Subscribers run before the shield, nodes, platforms, glitch and ultimate attack
        // controllers restart.
        if(OnRestartEvent is not null)
        {
            OnRestartEvent();
        }
        _shieldFX.Restart();
        _nodesController.Restart();
        _platformsController.Restart();
        _locationGlitchController.Restart();
        _ultimateAttackController.Restart();
        Disable();
        // Deactivation is delayed 1 second. Before it, SetInactive_Coroutine resets the animator
        // parameters.
        StartCoroutine(SetInactive_Coroutine());
    }

    /// <summary>
    /// This function teleports the boss to another location using a dissolve effect
    /// </summary>
    /// <param name="teleportIn"></param>
    public void Teleport(bool teleportIn)
    {
        StartCoroutine(Teleport_Coroutine(teleportIn));
    }

    /// <summary>
    /// This function plays the teleport sound and dissolve effect and waits for the teleport time
    /// </summary>
    /// <returns></returns>
    private IEnumerator Teleport_Coroutine(bool teleportIn)
    {
        if(teleportIn)
        {
            if (SoundManager.Instance != null)
            {
                SoundManager.Instance.PlaySound("grandmaster_teleport_in", gameObject);
            }
            // Enabled before dissolving in so the effect is visible. Teleporting out leaves it
            // enabled, and only Restart hides it.
            _grandmasterSpriteRenderer.enabled = true;
            dissolveEffect.Dissolve(_teleportTime, false);
        }else
        {
            if (SoundManager.Instance != null)
            {
                SoundManager.Instance.PlaySound("grandmaster_teleport_out", gameObject);
            }
            dissolveEffect.Dissolve(_teleportTime, true);
        }
        

        // Teleport returns at once and nothing follows this wait, so callers are not delayed by
        // it.
        yield return new WaitForSeconds(_teleportTime);
    }

    public void ChangeGlitchLocation(bool changeBackToDefault = false)
    {
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySound("timetravel_effect", gameObject);
        }
        if (changeBackToDefault)
        {
            _locationGlitchController.GlitchToLocation(GrandmasterLocationGlitchController.LocationGlitchIsland.Default);
            return;

        }
        switch (_currentStage)
        {
            case 0:
                _locationGlitchController.GlitchToLocation(GrandmasterLocationGlitchController.LocationGlitchIsland.Forest);
                break;
            case 1:
                _locationGlitchController.GlitchToLocation(GrandmasterLocationGlitchController.LocationGlitchIsland.Desert);
                break;
            case 2:
                _locationGlitchController.GlitchToLocation(GrandmasterLocationGlitchController.LocationGlitchIsland.Ice);
                break;
            case 3:
                _locationGlitchController.GlitchToLocation(GrandmasterLocationGlitchController.LocationGlitchIsland.Clocktower);
                break;
        }
    }

    public void SetVulnerable(bool isVulnerable)
    {
        _isVulnerable = isVulnerable;
    }

    /// <summary>
    /// This function allows the boss to go to its next stage
    /// </summary>
    public void GoToNextStage()
    {
        //If the boss is on its last stage
        if (_currentStage >= _NumberOfStages - 1)
        {
            // With 4 stages the fight ends when this is called at stage 3. Stages 0 to 2 advance
            // instead.
            Debug.Log("GRANDMASTER DEAD");
            _animator.SetTrigger("Idle");
            Disable();
            AllowMovement(false);
            EndBossFight();
            return;
        }
        _currentStage += 1;
        // Both attack selectors are moved forward together with the stage.
        _selectSummonedAttack.NextStage();
        _selectAttack.NextStage();
        _brain.TransitionToState("SelectAttack");
    }

    /// <summary>
    /// This function allows the boss to repeat the same stage
    /// </summary>
    public void RepeatStage()
    {
        // Calls the same NextStage on both selectors as GoToNextStage but leaves _currentStage
        // unchanged.
        _selectSummonedAttack.NextStage();
        _selectAttack.NextStage();
        _brain.TransitionToState("SelectAttack");
    }

    #region UnityEvent
    private IEnumerator SetInactive_Coroutine()
    {
        Debug.Log("Set inactive");
        yield return new WaitForSeconds(1f);
        Helpers.ResetParameters(_animator);
        gameObject.SetActive(false);
        StopAllCoroutines();
    }

    public void CorruptNodes()
    {
        _nodesController.CorruptNodes();
    }

    public void SetPlatfomsActive(bool active)
    {
        if (active)
        {
            _platformsController.TurnPlatformsOn();
            return;
        }
        _platformsController.TurnPlatformsOff();
    }

    public void TransitionToVulnerableState()
    {
        // The flag is set before the brain enters Vulnerable. Platforms go off and the ultimate
        // attack stops first.
        SetVulnerable(true);
        SetPlatfomsActive(false);
        _ultimateAttackController.Stop();
        _brain.TransitionToState("Vulnerable");
    }

    public void GetHit()
    {
        _hitPFX.Play(true);
        CameraShake();
        //set defeted to true
        if (_currentStage >= _NumberOfStages - 1)
        {
            // On the last stage a hit moves to Defeated. On earlier stages it only ends the
            // vulnerable window.
            _isDefeated = true;
            _brain.TransitionToState("Defeated");
            return;
        }
        _transitionToVulnerable.StopVulnerable(false);
    }

    public void CameraShake()
    {
        _shakeCamera.Shake();
    }

    public void StartFight()
    {
        StartCoroutine(StartFight_Coroutine());
    }

    private IEnumerator StartFight_Coroutine()
    {
        // Waits 0.1 seconds before enabling the boss.
        yield return new WaitForSeconds(0.1f);
        AllowMovement(true);
        _brain.SetBrainActive();
        _controller.enabled = true;
        
        Enable();
    }

    public void SetSpawnPosition(Vector3 position)
    {
        // Example: boss at (5,2) and offset marker at (4,0) give an offset of (1,2). Spawning at
        // (10,0) puts the wrapper at (11,2).
        Vector3 offset = transform.position - _spawnOffset.position;
        _grandmasterWrapper.transform.position = position + offset;
    }

    /// <summary>
    /// This function ends the boss fight by deactivating the boss
    /// </summary>
    private void EndBossFight()
    {
        //deactivate the boss as any other script using this boss will encounter problems if it is activated
        gameObject.SetActive(false);
    }

    /// <summary>
    /// This function stops the boss music
    /// </summary>
    public void StopBossMusic()
    {
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.StopBossMusic();
        }
    }

    public void PlaySound(string soundName)
    {
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySound(soundName, gameObject);
        }
    }
    #endregion
}
