/*
 * Moves a young Yui NPC by pointing an AIActionSetTarget at one of several transforms and entering
 * the Move1 brain state, and can flip its BGCharacter.
 */
using System;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// NPC_YuiYoung
	/// </summary>
	public class NPC_YuiYoung : MonoBehaviour
	{
        protected AIBrain _brain;
        [SerializeField] private BGCharacter _character;
        [SerializeField] protected AIActionSetTarget _actionSetTarget;
        [SerializeField] protected Transform[] _movementTargets;
        
        protected void Start()
        {
	        _brain = GetComponent<AIBrain>();
        }

        public void SetMoveToTarget(int targetIndex)
        {
	        // targetIndex must be in range of _movementTargets; the brain is then put into Move1.
	        _actionSetTarget.Target = _movementTargets[targetIndex].gameObject;
	        SetBrainState(0);
        }
        
        public void Flip()
        {
	        _character.Flip();
        }
        
        public void SetBrainState(string state)
        {
	        if (_brain)
	        {
		        _brain.TransitionToState(state);   
	        }
        }

        public void SetBrainState(int index)
        {
	        // Only index 0 is mapped; any other index is ignored.
	        switch (index)
	        {
		        case 0:
			        SetBrainState("Move1");
			        break;
	        }
        }
    }
}
