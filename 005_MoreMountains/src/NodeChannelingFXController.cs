/*
 * Animates an energy flow along a DOTween path using a particle system and a trail. Start records
 * the start position and moves EnergyFlowObject there. StartFlow restarts the path from its
 * beginning with particles and trail emitting. StopFlow stops emission and pauses the path where
 * it is.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class NodeChannelingFXController : MonoBehaviour
{
    [SerializeField] private GameObject EnergyFlowObject;
    [SerializeField] private ParticleSystem _pfx;
    [SerializeField] private TrailRenderer _trailRenderer;
    [SerializeField] private DOTweenPath _path;
    protected Vector2 _startPosition;
    private  Vector3[] movementPath;
    private Coroutine _moveToStartPositionCoroutine;
    private Sequence _pathTweenSequence;

    public void Start()
    {
        // Stored as a Vector2, so z is dropped and Initialize places the flow object at z 0.
        _startPosition = transform.position;
        Initialize();
    }

    public void Initialize()
    {
        EnergyFlowObject.transform.position = (Vector3)_startPosition;
    }

    [ContextMenu("PLAY")]
    public void StartFlow()
    {
        _pfx.Play();
        _trailRenderer.emitting = true;
        var emission = _pfx.emission;
        emission.enabled = true;
        _path.DORestart();
        _path.DOPlay();
    }

    public void StopFlow()
    {
        _pfx.Stop();
        _trailRenderer.emitting = false;
        _path.DOPause();
    }

    IEnumerator FlowCoroutine()
    {
        yield return null;
    }
    
}
