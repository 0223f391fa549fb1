/*
 * Switches a mother NPC between automatic dialog and button-activated dialog, and saves that mode
 * as an int through GetState and SetState. Each mode is applied through GameFungusFunctions on the
 * GameManager object and an optional special trigger collider. When BGLevelManager reports
 * IsFuture, it also uses a door collider that is off during auto dialog. OnEnable and Start both
 * bring the colliders in line with State, and DisableAutoDialog leaves auto mode and saves the
 * game.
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
	/// NPC_Mother
	/// </summary>
	public class NPC_Mother : MonoBehaviour, Saveable
	{
		public enum States
		{
			AutoDialogInactivated,
			AutoDialogActivated
		};

		public States State = States.AutoDialogInactivated;
		public BoxCollider2D BoxColliderSpecial;
		public BoxCollider2D DoorBoxCollider;
		
		
        protected void Start()
        {
	        InitState();
        }
        
        public void InitState()
        {
	        // Re-applies the stored mode in full, including the GameFungusFunctions calls, so a
	        // State set before Start takes effect.
	        if (State == States.AutoDialogActivated)
	        {
		        SetStateActivated();
		        return;    
	        }
	        
	        if (State == States.AutoDialogInactivated)
	        {
		        SetStateInactivated();
		        return;    
	        }
        }
        
        public void SetStateInactivated()
        {
	        GameManager.Instance.gameObject.GetComponent<GameFungusFunctions>().DisableAutoDialog(gameObject);
	        GameManager.Instance.gameObject.GetComponent<GameFungusFunctions>().EnableButtonActivationAbility(gameObject);
	        GameManager.Instance.gameObject.GetComponent<GameFungusFunctions>().EnableShowText(gameObject);
	        
	        if (BoxColliderSpecial)
	        {
		        BoxColliderSpecial.enabled = false;
	        }
	        
	        State = States.AutoDialogInactivated;
        }
        
        public void SetStateActivated()
        {
	        GameManager.Instance.gameObject.GetComponent<GameFungusFunctions>().EnableAutoDialog(gameObject);
	        GameManager.Instance.gameObject.GetComponent<GameFungusFunctions>().DisableButtonActivationAbility(gameObject);
	        GameManager.Instance.gameObject.GetComponent<GameFungusFunctions>().DisableShowText(gameObject);
	        if (BoxColliderSpecial)
	        {
		        BoxColliderSpecial.enabled = true;
		        // Turns the special collider into a strip 2.1 wide and 0.01 high, centred 2 units
		        // along x from the object.
		        BoxColliderSpecial.size = new Vector2(2.1f, 0.01f);
		        BoxColliderSpecial.offset = new Vector2(2, 0.01f);
	        }
	        
	        State = States.AutoDialogActivated;

	        if (BGLevelManager.Instance.IsFuture)
	        {
		        // DoorBoxCollider is used without a null check, so it must be assigned in future
		        // levels.
		        DoorBoxCollider.enabled = false;
	        }
        }

        public void DisableAutoDialog()
        {
	        // The guard makes repeated calls do nothing, so the game is saved once per switch
	        // back.
	        if (State == States.AutoDialogActivated)
	        {
		        if (BGLevelManager.Instance.IsFuture)
		        {
			        DoorBoxCollider.enabled = true;
		        }
		        
		        SetStateInactivated();
		        SaveLoad.SaveGame(false);
	        }
        }

        public void OnEnable()
        {
	        // Runs on every enable, before Start on the first one, keeping the door collider
	        // opposite to auto dialog.
	        if (BGLevelManager.Instance.IsFuture)
	        {
		        if (State == States.AutoDialogActivated)
		        {
			        DoorBoxCollider.enabled = false;
		        }
		        else
		        {
			        DoorBoxCollider.enabled = true;
		        }
	        }
        }
        
        public int GetState()
        {
	        return (int)State;
        }
		
        public void SetState(int state)
        {
	        State = (States)state;
        }
    }
}
