/*
 * Controls an NPC through its AIBrain. SetMoveToTarget aims the AIActionSetTarget at one of the
 * serialized transforms and switches to the "WalkTo" state. EnableCharacterControl turns the brain
 * and the BGCorgiController on or off together, and Start must have fetched both first.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class NPC_BasicMovement : MonoBehaviour
{
    [SerializeField] protected AIActionSetTarget _actionSetTarget;
    [SerializeField] protected Transform[] _movementTargets;
    
    protected AIBrain _brain;
    protected BGCorgiController _controller;
    
    protected void Start()
    {
        _brain = GetComponent<AIBrain>();
        _controller = GetComponent<BGCorgiController>();
    }
    
    public void SetBrainState(string state)
    {
        if (_brain)
        {
            _brain.TransitionToState(state);
        }
    }
    
    /// <summary>
    /// Only 0 ("WalkTo") and 2 ("Wait") are mapped; any other index does nothing.
    /// </summary>
    public void SetBrainState(int index)
    {
        switch (index)
        {
            case 0:
                SetBrainState("WalkTo");
                break;
            case 2:
                SetBrainState("Wait");
                break;
        }
    }

    public void SetMoveToTarget(int targetIndex)
    {
        // targetIndex must lie within _movementTargets, and _actionSetTarget must be assigned.
        _actionSetTarget.Target = _movementTargets[targetIndex].gameObject;
        SetBrainState(0);
    }

    public void EnableCharacterControl(bool enabled)
    {
        if(enabled)
        {
            _brain.enabled = true;
            _controller.enabled = true;
            return;
        }
        _brain.enabled = false;
        _controller.enabled = false;
    }
}
