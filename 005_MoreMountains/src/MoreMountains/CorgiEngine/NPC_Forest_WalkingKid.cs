/*
 * Drives a walking kid NPC's Animator. Start puts it in the Idle pose, SetTalk and SetWaiting
 * switch between Talk and Idle, and Update halts the animator while the level's time freeze is
 * active.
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
	/// NPC_Forest_WalkingKid
	/// </summary>
	public class NPC_Forest_WalkingKid : MonoBehaviour
	{
        protected Animator _animator;
        protected SpriteRenderer _spriteRenderer;

		protected void Awake()
		{
			_animator = GetComponent<Animator>();
			_spriteRenderer = GetComponent<SpriteRenderer>();
        }

        protected void Start()
        {
	        // Runs after Awake, so _animator is already cached here.
	        SetWaiting();
        }

        public void Update()
        {
            if (BGLevelManager.Instance != null && BGLevelManager.Instance.IsTimeFreezeActivated)
            {
                if (_animator)
                {
                    _animator.enabled = false;
                }
                
                return;    
            }

            if (_animator)
            {
                _animator.enabled = true;
            }
        }

        public void SetWaiting()
        {
	        // Parameters are reset first so that only the bool set next is active.
	        Helpers.ResetParameters(_animator);
	        _animator.SetBool("Idle", true);
        }

        public void SetTalk()
        {
	        Helpers.ResetParameters(_animator);
	        _animator.SetBool("Talk", true);
        }
    }
}
