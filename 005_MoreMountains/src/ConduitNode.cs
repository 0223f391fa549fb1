/*
 * Drives one arena crystal node between a corrupted and a cleansed state, and between a rest and a
 * floating position. SetCorruptNode picks the animator trigger and channeling flow for the state.
 * The two Move methods tween the transform with DOTween on the fixed update loop, pausing the
 * MovementAmplitude component while the tween runs. DamageCorruptedNode chains the cleanse, the
 * return to rest, a boss camera shake and a sound. Restart kills any running move tween before
 * snapping the node to rest, so that no tween keeps pulling the node afterwards.
 */
using JALVIBEX.ConsoleManagers.Achievements;
using DG.Tweening;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Audio;

public class ConduitNode : MonoBehaviour
{
    [SerializeField] private float _movementTime = 2f;

    private bool _isCorrupted;
    [SerializeField] private AIGrandmasterBoss _grandMasterWrapper;
    [SerializeField] private MovementAmplitude _movementAmplitude;

    [SerializeField] private GameObject NormalStateNode;
    [SerializeField] private GameObject CorruptedStateNode;
    [SerializeField] private NodeChannelingFXController _channelingEffect;
    [SerializeField] private ParticleSystem _PFX_CleanseExplosion;

    [SerializeField] private Transform _restPosition;
    [SerializeField] private Transform _floatingPosition;

    [SerializeField] private Animator _animator;

    private Sequence _goToPositionTweenSequence;

    public bool IsCorrupted => _isCorrupted;

    /// <summary>
    /// Each branch resets the two other triggers before setting its own, so a trigger that was set
    /// but not yet consumed by the animator cannot fire after the state change.
    /// </summary>
    public void SetCorruptNode(bool corrupted)
    {
        if (corrupted)
        {
            _isCorrupted = true;
            _animator.ResetTrigger("Default");
            _animator.ResetTrigger("Cleanse");
            _animator.SetTrigger("Corrupt");
            _channelingEffect.StartFlow();
        }
        else
        {
            _isCorrupted = false;
            _animator.ResetTrigger("Default");
            _animator.ResetTrigger("Corrupt");
            _animator.SetTrigger("Cleanse");
            _channelingEffect.StopFlow();
        }
    }

    public void Restart()
    {
        StopAllCoroutines();
        _animator.ResetTrigger("Cleanse");
        _animator.ResetTrigger("Corrupt");
        _animator.SetTrigger("Default");
        // Amplitude motion is off while the position is snapped, so it does not fight the
        // teleport. Kill(false) ends the tween without completing it, so its OnComplete does not
        // run later and re-enable the component out of order.
        _movementAmplitude.enabled = false;
        _goToPositionTweenSequence.Kill(false);
        SetToRestPosition();
        _movementAmplitude.enabled = true;
        SetCorruptNode(false);
    }

    public void MoveToFloatPosition()
    {
        // MovementAmplitude stays off for the _movementTime seconds of the tween and is switched
        // back on only from OnComplete, so its motion resumes once the node has arrived.
        _movementAmplitude.enabled = false;
        _goToPositionTweenSequence = DOTween.Sequence().SetUpdate(UpdateType.Fixed);

        _goToPositionTweenSequence.Append(transform
            .DOMove(_floatingPosition.position, _movementTime)
            .SetUpdate(UpdateType.Fixed)
            .OnComplete(() => { _movementAmplitude.enabled = true; }));
    }

    /// <summary>
    /// Same as MoveToFloatPosition but aimed at _restPosition, with the same duration and
    /// fixed-update timing.
    /// </summary>
    public void MoveToRestPosition()
    {
        _movementAmplitude.enabled = false;
        _goToPositionTweenSequence = DOTween.Sequence().SetUpdate(UpdateType.Fixed);

        _goToPositionTweenSequence.Append(transform
            .DOMove(_restPosition.position, _movementTime)
            .SetUpdate(UpdateType.Fixed)
            .OnComplete(() => { _movementAmplitude.enabled = true; }));
    }

    public void SetToRestPosition()
    {
        transform.position = _restPosition.position;
    }

    /// <summary>
    /// The explosion plays and the node is cleansed before it starts sinking back to rest. The
    /// sound is skipped when no SoundManager instance exists.
    /// </summary>
    public void DamageCorruptedNode()
    {
        _PFX_CleanseExplosion.Play(true);
        SetCorruptNode(false);
        MoveToRestPosition();
        _grandMasterWrapper.CameraShake();
        if (SoundManager.Instance != null)
            SoundManager.Instance.PlaySound("grandmaster_crystal_deactivate", gameObject);
    }
}
