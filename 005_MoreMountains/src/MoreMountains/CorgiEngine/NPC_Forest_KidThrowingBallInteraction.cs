/*
 * Pauses a ball-throwing NPC and a linked flower object while the level's time freeze is on, and
 * passes a ball hit on to that object's FlowerPot. Update polls BGLevelManager every frame, and
 * Awake must have cached the Animator and FlowerPot before then.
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
	/// NPC_Forest_KidThrowingBallInteraction
	/// </summary>
	public class NPC_Forest_KidThrowingBallInteraction : MonoBehaviour
	{
        public GameObject FlowerObject;
        FlowerPot _flowerPot;
        protected Animator _animator;
        
		protected void Awake()
		{
			_animator = GetComponent<Animator>();
            
            if (FlowerObject)
            {
                _flowerPot = FlowerObject.GetComponent<FlowerPot>();    
            }
        }

        public void Update()
        {
            // While frozen, the animator stops and the flower body becomes Static so it cannot
            // fall; the return skips the resume branch below.
            if (BGLevelManager.Instance != null && BGLevelManager.Instance.IsTimeFreezeActivated)
            {
                if (_animator)
                {
                    _animator.enabled = false;
                }

                if (FlowerObject)
                {
                    FlowerObject.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
                }
                
                return;    
            }

            if (_animator)
            {
                _animator.enabled = true; 
                // The flower body is set back to Dynamic only inside this branch, so resuming it
                // relies on an Animator being present on this object.
                if (FlowerObject)
                {
                    FlowerObject.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
                }
            }
        }

        public void BallHitLantern()
        {
            // Does nothing when _flowerPot stayed null in Awake.
            if (_flowerPot)
            {
                _flowerPot.AddForce();    
            }
        }
    }
}
