/*
 * Drives the chasing dragon through its lifecycle. DragonChaseController positions it with
 * SetSpawnPosition and calls Initialize; Spawn then enables it, records the stage and starts the
 * chase one second later through a coroutine. Enable and Disable switch the AIBrain and the
 * controller together and keep _isEnabled in step with them. Restart disables the dragon, notifies
 * OnRestartEvent subscribers and deactivates the object after 0.75 seconds, while EatPlayer tweens
 * the mouth onto the brain's target and plays a timeline. EndChase clears _chaseActive, so later
 * Restart calls do nothing until StartChase runs again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Com.LuisPedroFonseca.ProCamera2D;
using DG.Tweening;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Playables;

public class AIDesertDragonChase : MonoBehaviour
{
    /// <summary>
    /// Objects bobbed vertically by UpdateBlobs, each phase-shifted by its index.
    /// </summary>
    public GameObject[] Blobs;
    
    public float BlobsOffset = 0.01f;
    
    public float HeadBlobOffset = 0.01f;
    
    public float TailBlobOffset = 0.01f;
    
    /// <summary>
    /// Child point marking the mouth; SnapHeadToPlayer uses its offset from the root to land the
    /// mouth on the target.
    /// </summary>
    [SerializeField] private Transform _mouthOffset;
    /// <summary>
    /// Point that SetSpawnPosition places on the requested spawn position by moving the root.
    /// </summary>
    [SerializeField] private Transform _spawnOffset;
    
    [SerializeField] private float _movementSpeed = 1.7f;

    [Header("Settings")]
    [SerializeField] private float _distanceSpeedMultiplier;
    [SerializeField] private float _minDistanceForMultiplier;

    [SerializeField] private float _proximityShakeDistance;
    
    public float SmoothFollow = 0.1f;

    public float blobOffset = 0.5f;
    public float maxHeightBlobs = 0.5f;
    public float frequency = 5;

    /// <summary>
    /// Copy of _movementSpeed taken in Initialize; Enable writes it into the fly speed, so a later
    /// change to _movementSpeed reaches Enable only after Initialize runs again.
    /// </summary>
    private float _originalSpeed = 1.7f;
    
    [Header("Stages Spawn Positions")]
    [SerializeField] private Transform _stage1Spawn;
    [SerializeField] private Transform _stage2Spawn;
    [SerializeField] private Transform _stage3Spawn;

    [Header("References")]
    [SerializeField] private PlayableDirector _eatYuiTimeline;
    [SerializeField] private PlayableDirector _endChaseTimeline;
    
    [SerializeField] private Animator _animator;
    public Animator Animator => _animator;

    [SerializeField] private ShakeCamera _cameraShake;

    public ShakeCamera ShakeCamera => _cameraShake;
    
    [SerializeField] private AIBrain _brain;
    [SerializeField] private CharacterFly _characterFly;
    [SerializeField] private BGCharacter _character;
    [SerializeField] private BGCorgiController _controller;
    
    [SerializeField] private BoxCollider2D _collider;

    public Com.LuisPedroFonseca.ProCamera2D.ShakePreset CameraShakeSpawnPreset;
    public Com.LuisPedroFonseca.ProCamera2D.ConstantShakePreset CameraConstantShakeProximityPreset;
    public Com.LuisPedroFonseca.ProCamera2D.ShakePreset CameraShakeProximityPreset;
    
    private DragonChaseStage _currentStage;
    private bool _wasStarted = false;
    /// <summary>
    /// Set by StartChase and cleared only by EndChase; Restart is ignored while it is false.
    /// </summary>
    private bool _chaseActive;
    private bool _playing;

    private bool _isEnabled;
    public bool IsEnabled => _isEnabled;
    public Action OnRestartEvent;
    
    /// <summary>
    /// Activates the object and fills any unassigned component references from this same
    /// GameObject, so it must run before Enable, Disable or StartChase use references left empty in
    /// the Inspector.
    /// </summary>
    public void Initialize()
    {
        this.gameObject.SetActive(true);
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

        _wasStarted = true;
        
        _originalSpeed = _movementSpeed;
        
        _animator.SetFloat("IdleAnimationSpeed", 1);
    }

    public void Stop()
    {
        Disable();
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Moves the root so that _spawnOffset ends on spawnPosition, keeping the current z. Example:
    /// root at (0,0), _spawnOffset at (2,1), spawnPosition (10,5) gives offset (2,1) and root
    /// (8,4).
    /// </summary>
    public void SetSpawnPosition(Vector3 spawnPosition)
    {
        Vector3 offset = _spawnOffset.position - this.transform.position;
        
        Vector3 desiredPosition = spawnPosition - offset;
        desiredPosition.z = this.transform.position.z;
        this.transform.position = desiredPosition;
    }

    /// <summary>
    /// Adds a vertical step scaled by deltaTime to each blob; the sine is already within -1..1, so
    /// the clamp only cuts it when maxHeightBlobs is below 1. With frequency 5 and blobOffset 0.5,
    /// blob 2 follows sin(5t + 1), out of phase with its neighbours.
    /// </summary>
    public void UpdateBlobs()
    {
        for (int i = 0; i < Blobs.Length; i++)
        {
            Blobs[i].transform.position += new Vector3(0,Mathf.Clamp(Mathf.Sin(Time.time * frequency + i * blobOffset),-maxHeightBlobs, maxHeightBlobs) * Time.deltaTime,0);
        }
    }

    IEnumerator StartChaseAfterSeconds()
    {
        yield return new WaitForSeconds(1);
        StartChase();
    }
    
    public void StartChase()
    {
        _brain.SetBrainActive();
        _brain.TransitionToState("Chase");
        _playing = true;
        _chaseActive = true;
    }

    public void StartBossMusic()
    {
        SoundManager.Instance.SetBossMusic(BossMusic.dragon);
    }

    /// <summary>
    /// Reactivates the object, brain and controller, resets the brain's state timer and puts it in
    /// the "Stop" state; the "Chase" state comes only from StartChase.
    /// </summary>
    public void Enable()
    {
        this.gameObject.SetActive(true);
        AlllowMovement(true);
        _brain.enabled = true;
        _brain.TimeInThisState = 0;
        _brain.SetBrainActive();
        _controller.enabled = true;
        _brain.TransitionToState("Stop");
        _characterFly.FlySpeed = _originalSpeed;

        _isEnabled = true;
    }

    /// <summary>
    /// Reverse of Enable for the brain and controller; the GameObject stays active, and Stop is the
    /// call that also deactivates it.
    /// </summary>
    public void Disable()
    {
        _brain.TimeInThisState = 0;
        _brain.SetBrainInactive();
        _brain.enabled = false;
        _controller.enabled = false;
        AlllowMovement(false);

        _isEnabled = false;
    }

    public void PlaySound(string soundName)
    {
        SoundManager.Instance.PlaySound(soundName, gameObject);
    }

    public void AlllowMovement(bool movementAllowed)
    {
        _controller.enabled = movementAllowed;
    }

    /// <summary>
    /// Each named stage is copied into _currentStage; any other value keeps the previous stage, but
    /// the delayed chase still starts.
    /// </summary>
    public void Spawn(DragonChaseStage stage)
    {
        Enable();
        switch (stage)
        {
            case DragonChaseStage.stage1:
                _currentStage = DragonChaseStage.stage1;
                break;
            case DragonChaseStage.stage2:
                _currentStage = DragonChaseStage.stage2;
                break;
            case DragonChaseStage.stage3:
                _currentStage = DragonChaseStage.stage3;
                break;
            default:
                break;
        }
        StartCoroutine(StartChaseAfterSeconds());
    }

    /// <summary>
    /// Resets the stage to stage1 before subscribers run, then disables the dragon and hides it
    /// after a delay.
    /// </summary>
    public void Restart()
    {
        if (!_chaseActive) return;
        
        _currentStage = DragonChaseStage.stage1;
        
        OnRestartEvent?.Invoke();
        
        Disable();

        StartCoroutine(SetInactive_Coroutine());
    }
    
    public void CameraShake()
    {
        Com.LuisPedroFonseca.ProCamera2D.ProCamera2DShake.Instance.Shake(CameraShakeSpawnPreset);
    }

    public void EndChase()
    {
        _chaseActive = false;
        Disable();
        DragonChaseController.Instance.EndChase();
    }
    
    /// <summary>
    /// Disabling first keeps the brain and controller from moving the dragon while the head tween
    /// runs; the target is frozen and the camera shaken at once.
    /// </summary>
    public void EatPlayer()
    {
        Disable();
        SnapHeadToPlayer();
        _playing = false;
        _brain.Target.gameObject.GetComponent<BGCharacter>().Freeze();
        Com.LuisPedroFonseca.ProCamera2D.ProCamera2DShake.Instance.Shake(CameraShakeSpawnPreset);
    }
    
    /// <summary>
    /// Same offset maths as SetSpawnPosition but with the mouth point and the brain's target,
    /// tweened over 0.2 seconds; the eat timeline and the CloseMouth trigger fire only when the
    /// tween completes.
    /// </summary>
    private void SnapHeadToPlayer()
    {
        Vector3 mouthPosition = _mouthOffset.position - this.transform.position;
        
        Vector3 desiredPosition = _brain.Target.position - mouthPosition;
        desiredPosition.z = this.transform.position.z;

        gameObject.transform.DOMove(desiredPosition, 0.2f).onComplete += delegate
        {
            _eatYuiTimeline.Play();
            _animator.SetTrigger("CloseMouth");
        };
    }

    /// <summary>
    /// Leaves the dragon visible for 0.75 seconds after Restart before the object is deactivated.
    /// </summary>
    private IEnumerator SetInactive_Coroutine()
    {
        yield return new WaitForSeconds(0.75f);
        this.gameObject.SetActive(false);
        StopAllCoroutines();
    }

    /// <summary>
    /// Kills the brain's current target through LevelManager, passing this object's name and true.
    /// </summary>
    public void KillPlayer()
    {
        var playerToKill = _brain.Target.gameObject.GetComponent<BGCharacter>();
        LevelManager.Instance.KillPlayer(playerToKill, this.gameObject.name, true);
    }
}
