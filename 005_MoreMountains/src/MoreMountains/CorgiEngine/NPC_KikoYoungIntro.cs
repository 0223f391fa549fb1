/*
 * Lets outside callers switch a young Kiko NPC's AIBrain by name or by index, move it onto another
 * object's position, and write KikoDialogStep into the GameManager's Flowchart.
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
	/// NPC_KikoYoungIntro
	/// </summary>
	public class NPC_KikoYoungIntro : MonoBehaviour
	{
        protected AIBrain _brain;
        
        protected void Start()
        {
	        _brain = GetComponent<AIBrain>();
        }
        
        public void SetBrainState(string state)
        {
	        // Looks the AIBrain up again on every call, so this works even before Start has run;
	        // without an AIBrain the call is ignored.
	        _brain = GetComponent<AIBrain>();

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

        public void SetBrainState(int index)
        {
	        // Indices 0 to 3 map to the four state names below; for example, 2 gives HideSeek3.
	        // Any other index does nothing.
	        switch (index)
	        {
		        case 0:
			        SetBrainState("HideSeek1");
			        break;
		        
		        case 1:
			        SetBrainState("HideSeek2");
			        break;
		        
		        case 2:
			        SetBrainState("HideSeek3");
			        break;
		        
		        case 3:
			        SetBrainState("HideSeekCeremony");
			        break;
	        }
        }
    }
}
