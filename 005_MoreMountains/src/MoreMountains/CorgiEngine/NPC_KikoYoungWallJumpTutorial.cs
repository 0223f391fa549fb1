/*
 * Scripts a young Kiko NPC through a wall-jump tutorial. It points an AIActionSetTarget at a
 * chosen transform and enters the matching brain state, switches gravity off and on around wall
 * jumping, and enables or disables the AI and controller together. It also opens a tagged tunnel
 * while advancing KikoDialogStep. Components are fetched in Start, so these hooks rely on Start
 * having run.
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
	/// NPC_KikoYoungWallJumpTutorial
	/// </summary>
	public class NPC_KikoYoungWallJumpTutorial : MonoBehaviour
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
        
        public void SetKikoDialogStepId(int id)
        { 
	        GameManager.Instance.Flowchart.SetIntegerVariable("KikoDialogStep", id);
        }
        
        public void SetKikoOldPosition2(GameObject go)
        { 
	        transform.position = go.transform.position;
        }

        /// <summary>
        /// Index 0 is the state SetMoveToTarget uses; indices outside 0 to 3 do nothing.
        /// </summary>
        public void SetBrainState(int index)
        {
	        switch (index)
	        {
		        case 0:
			        SetBrainState("WalkNearWall");
			        break;
		        
		        case 1:
			        SetBrainState("GoNextToTunnel");
			        break;
		        
		        case 2:
			        SetBrainState("HideSeek3");
			        break;
		        
		        case 3:
			        SetBrainState("HideSeekCeremony");
			        break;
	        }
        }

        public void SetMoveToTarget(int targetIndex)
        {
	        // targetIndex must be a valid index into _movementTargets, or the array access throws.
	        _actionSetTarget.Target = _movementTargets[targetIndex].gameObject;
	        SetBrainState(0);
        }
        
        public void SetPrepareWallJumping()
        {
	        // Gravity stays off until SetDisableWallJumping turns it back on.
	        _controller.GravityActive(false);
        }

        public void EnableCharacterControl(bool enabled)
        {
	        if (enabled)
	        {
		         _brain.enabled = true;
		         _controller.enabled = true;
	        }
	        else
	        {
		         _brain.enabled = false;
		        _controller.enabled = false;
	        }
        }

        public void SetDisableWallJumping()
        {
	        _controller.GravityActive(true);
        }
        
        public void EnableKikoTunnel()
        {
	        // Only the first tagged object is activated, and KikoDialogStep is set to 8 even if
	        // none is found.
	        GameObject[] tunnels = Helpers.FindObjectsByTag("Kiko_Past_Tunnel");

	        if (tunnels.Length > 0)
	        {
		        tunnels[0].gameObject.SetActive(true);
	        }
	        
	        GameManager.Instance.Flowchart.SetIntegerVariable("KikoDialogStep", 8); 
        }

        public void ShowDialog(int index)
        {
	        
        }
    }
}
