/*
 * At start, it puts the Animator's controller inside an override controller that swaps
 * AnimationClipInAnimator for NewAnimationClip, then stores the new clip's frame count. Each
 * frame, it writes the current frame index of the clip playing on layer 0 into TextObj, shown in
 * red on frame 0. Without an Animator, both steps do nothing.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MoreMountains.CorgiEngine
{
	public class AnimationObject : MonoBehaviour
	{
		public Text TextObj;
		
		public AnimationClip AnimationClipInAnimator;
		public AnimationClip NewAnimationClip;
		protected Animator _animator;
		public float _framesCount;

		private void Start()
		{
			_animator = GetComponent<Animator>();
			if (_animator != null)
			{
				AnimatorOverrideController newController = new AnimatorOverrideController(_animator.runtimeAnimatorController);
				List<KeyValuePair<AnimationClip, AnimationClip>> newClips = new List<KeyValuePair<AnimationClip, AnimationClip>>();
				newClips.Add(new KeyValuePair<AnimationClip, AnimationClip>(AnimationClipInAnimator, NewAnimationClip));
				newController.ApplyOverrides(newClips);
				_animator.runtimeAnimatorController = newController;
				if (NewAnimationClip != null)
				{
					// Frame count is frame rate times length, e.g. 12 fps × 0.5 s = 6 frames.
					_framesCount = NewAnimationClip.frameRate * NewAnimationClip.length;
				}
			}
		}

		private void Update()
		{
			Animator ani = GetComponent<Animator>();
			if (ani)
			{
				if (TextObj != null)
				{
					AnimatorStateInfo aniStateInfo = ani.GetCurrentAnimatorStateInfo(0);
					// The integer part of normalizedTime counts completed loops. Taking % 1 keeps
					// only the progress within the current loop, e.g. 2.25 → 0.25.
					float dblTime = aniStateInfo.normalizedTime % 1;
					AnimatorClipInfo[] animes = ani.GetCurrentAnimatorClipInfo(0);
					// Once a non-looping clip has played through, the text stops updating and
					// keeps its last value.
					if (aniStateInfo.normalizedTime < 1 || animes[0].clip.isLooping)
					{
						// Frame index is the loop fraction × clip length × frame rate, rounded
						// down, e.g. 0.25 × 1 s × 24 fps = frame 6.
						int intTime = (int)(dblTime * (animes[0].clip.length * animes[0].clip.frameRate));
						TextObj.text = NewAnimationClip.name + " = " + intTime.ToString();
						if (intTime == 0)
						{
							TextObj.color = Color.red;
						}
						else
						{
							TextObj.color = Color.white;
						}
					}
				}
			}
		}
		
		public void EnableStompable() {}
		public void DisableStompable() {}
		public void ActivateAttackCollider() {}
		public void StartWait() {}
		public void SetWait() {}
		public void FixJumpAnimationPosition() { }
		public void FixJumpAnimationPosition1() { }
		public void FixJumpAnimationPosition2() { }
		public void IdleRandom() {}
		public void SetAnimatorWallClingingId(int id) {}
		public void SetAnimatorMegastompingId(int id) {}
		public void PlayWalkSfx() { }
		public void SetCollidersOffsetY(float y) { }
		public void SetChangeToAttack() {}
		public void SpitProjectile() { }
		protected void StartWaitAfterSpitAttack() {}
		public void ActivateRollAttackCollider() {}
	}
}
