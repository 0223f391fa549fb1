/*
 * Keeps a story NPC's progress as a States value that is saved and restored as an int through
 * GetState and SetState. Its public hooks move the NPC, switch its AIBrain by state name, or set
 * KikoDialogStep in the GameManager's Flowchart. Start is empty here, so InitState runs only when
 * something calls it.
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
	/// NPC_KikoOld
	/// </summary>
	public class NPC_KikoOld : MonoBehaviour, Saveable
	{
        /// <summary>
        /// Saved as the underlying int, Start 0 through WaitNextToElevator 3, so changing the
        /// member order changes what stored values mean.
        /// </summary>
        public enum States
        {
	        Start,
	        RunToElevator,
	        TalkAboutToElevator,
	        WaitNextToElevator
        };

        public States State = States.Start;
        
        // movement
        public UnityEvent[] Event;
        public GameObject MovingPlatform;
        public Vector3 NewPosition1;
        protected BGPlatformPathMovement _movingPlatform;
        
        /// <summary>
        /// Set in Awake and used without a null check by every brain method, so an AIBrain must be
        /// on this object.
        /// </summary>
        private AIBrain _brain;

        protected void Awake()
        {
	        _brain = GetComponent<AIBrain>();
	        if (MovingPlatform)
	        {
		        _movingPlatform = MovingPlatform.GetComponent<BGPlatformPathMovement>();    
	        }
        }
        
        /// <summary>
        /// Left empty, so State keeps whatever the inspector or SetState gave it until InitState or
        /// a setter is called.
        /// </summary>
        protected void Start()
        {
        }

        
        public void SetPosition(Transform pos)
        {
	        transform.position = pos.position;
        }

        
        public void SetBrainState(string state)
        {
	        _brain.TransitionToState(state);
        }

        public void SetFollowMe1()
        { 
	        _brain.TransitionToState("Walk_Target1_NearMovingPlatform");
        }
        
        public void SetFollowMe2()
        { 
	        _brain.TransitionToState("Walk_Target2_MovingPlatform");
        }

        public void SetKikoDialogStepId(int id)
        { 
	        // Overwrites the shared KikoDialogStep variable, which other NPC scripts write under
	        // the same name.
	        GameManager.Instance.Flowchart.SetIntegerVariable("KikoDialogStep", id);
        }
        
        public void SetKikoOldPosition2(GameObject go)
        { 
	        transform.position = go.transform.position;
        }

        /// <summary>
        /// Re-applies State through its own setter, which leaves it unchanged; only the four named
        /// values are matched.
        /// </summary>
        public void InitState()
        {
	        if (State == States.Start)
	        {
		        SetStateStart();
		        return;    
	        }
	        
	       if (State == States.RunToElevator)
	        {
		        SetStateRunToElevator();
		        return;    
	        }
	       
	       if (State == States.TalkAboutToElevator)
	        {
		        SetStateTalkAboutToElevator();
		        return;    
	        }
	       
	       if (State == States.WaitNextToElevator)
	        {
		        SetStateWaitNextToElevator();
		        return;    
	        }
        }
        
        public void SetStateStart()
        {
	        State = States.Start;
        }
        
        public void SetStateRunToElevator()
        {
	        State = States.RunToElevator;
        }
        
        public void SetStateTalkAboutToElevator()
        {
	        State = States.TalkAboutToElevator;
        }
        
        public void SetStateWaitNextToElevator()
        {
	        State = States.WaitNextToElevator;
        }
        
        public int GetState()
        {
	        return (int)State;
        }
		
        public void SetState(int state)
        {
	        // No range check: any int, even one outside 0 to 3, is stored as-is.
	        State = (States)state;
        }
    }
}
