/*
 * Lets the player start a Fungus dialog with an object or NPC. Pressing the action button, or
 * calling RunDialogFromScript, goes through CustomEventOnTriggerButtonAction, which marks the
 * dialog as shown, optionally freezes characters, cuts input and plays a ProCamera2D cinematic,
 * then calls StartDialog. StartDialog can first push the player out of range in the MovePlayerAway
 * coroutine; StartDialogPhase2 then places the HUD's dialog bubble over this object, runs the
 * named block of the GameManager's flowchart and makes an NPC talk and face the player. The
 * flowchart's OnCompleteAction is pointed at DialogFinish, which undoes the freeze, input lock and
 * flip and fires EventOnDialogFinished. Every entry point returns early while BGLevelManager
 * reports a time freeze.
 */
using MoreMountains.Tools;
using System.Collections.Generic;
using System;
using UnityEngine.Events;
using Com.LuisPedroFonseca.ProCamera2D;
using System.Collections;
using Fungus;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// FungusInteractable
	/// </summary>
	public class FungusInteractable : InteractableItem
    {

        [Space(10)]
        [Header("Fungus")]
		public bool IsNPC;
		public UnityEvent EventOnDialogFinished;
        public bool NPCFlipTowardsPlayerOnDialogStart = true;
        public bool NPCFlipBackOnDialogFinish = true;
        public string FungusBlockId;
        /// <summary>
        /// When true, FunugsIntVariableName is set to FunugsIntVariableValue in the flowchart just
        /// before the block runs, and only when FungusBlockId is not empty.
        /// </summary>
        public bool DoSetFungusVariable = false;
        public string FunugsIntVariableName = "";
        public int FunugsIntVariableValue = 0;
		public ProCamera2DCinematics Cinematics;


        [Space(10)]
        [Header("Move Player")]
		public bool MovePlayer;
        /// <summary>
        /// Horizontal gap, in world units, the player must exceed from this object before
        /// MovePlayerAway stops pushing.
        /// </summary>
        public float MovePlayerDistanceFromNpc = 0.32f;

        [Space(10)]
        [Header("References")]
		public GameObject LinkedGameObject;
		protected Animator _animator;
		/// <summary>
		/// Added to the anchored position computed for the dialog bubble in SetDialogPosition.
		/// </summary>
		public float DialogXOffset = -25f, DialogYOffset = -25f;
        /// <summary>
        /// Static, so every instance shares them; SetDialogPosition refreshes both before
        /// GetScreenPosition reads them.
        /// </summary>
        protected static RectTransform _canvasRect; // Root canvas
        protected static RectTransform _rectTransform; // Dialog transform
        public bool DisableCharacterQuestHint = true;

        public bool IsDialogDisplayed { get; set; }

        /// <summary>
        /// Records that StartDialogPhase2 turned the NPC round, so DialogFinish turns it back only
        /// in that case.
        /// </summary>
        private bool _wasFlipped = false;

        protected bool _isKeepMoving = true;

        /// <summary>
        /// On Start, we store our animator
        /// </summary>
        public override void Start()
        {
            base.Start();
            _animator = GetComponent<Animator>();

			// Falls back to the parent's Animator when this object has none.
			if (_animator == null)
			{
				if (transform.parent != null)
				{
					_animator = transform.parent.gameObject.GetComponent<Animator>();
				}
			}
			if (IsNPC)
			{
				Helpers.ResetParameters(_animator);
				_animator.SetBool("Idle", true);
			}
            
        }

        /// <summary>
        /// Hides the interaction prompt while time is frozen, otherwise defers to the base rules.
        /// </summary>
        public override bool CanShowPrompt()
		{
			if (BGLevelManager.Instance != null && BGLevelManager.Instance.IsTimeFreezeActivated)
			{
				return false;
			}

			return base.CanShowPrompt();
		}


		public void RunDialogFromScript()
		{
			// Goes straight to CustomEventOnTriggerButtonAction and skips the base
			// TriggerButtonAction.
			CustomEventOnTriggerButtonAction();
		}

		public override void TriggerButtonAction()
		{
			if (BGLevelManager.Instance != null && BGLevelManager.Instance.IsTimeFreezeActivated)
			{
				return;
			}

			base.TriggerButtonAction();
		}

        /// <summary>
        /// Triggered when the player presses the action button while in the interaction zone
        /// </summary>
		public override void CustomEventOnTriggerButtonAction()
		{
			// A second press while a dialog is open does nothing until DialogFinish clears this
			// flag.
			if (IsDialogDisplayed)
			{
				return;
			}

			if (BGLevelManager.Instance != null && BGLevelManager.Instance.IsTimeFreezeActivated)
			{
				return;
			}

            IsDialogDisplayed = true;
			// The inherited Enabled flag stays off for the length of the dialog and is set back in
			// DialogFinish.
			Enabled = false;

			if (FreezeCharacters)
			{
				BGLevelManager.Instance.FreezeAllCharacters();
			}
			
			if(DisableInputDetection)
			{
				// Player input is cut in both input managers; DialogFinish restores both only when
				// EnableInputDetectionOnEnd is set.
				PersistentSingleton<BGInputManager>.Instance.DisablePlayerInput();
                InputManager.Instance.InputDetectionActive = false;
			}
			
			if(Cinematics != null)
			{
				Cinematics.Play();
			}

			StartDialog();
		}

		public void StartDialog()
		{
			if (BGLevelManager.Instance != null && BGLevelManager.Instance.IsTimeFreezeActivated)
			{
				return;
            }

			if(MovePlayer)
			{
				StartCoroutine(MovePlayerAway());
			}
			else
			{
				StartDialogPhase2();
			}
        }

		protected IEnumerator MovePlayerAway()
		{
			_isKeepMoving = true;

            // The sign of the player's offset picks the push direction. A player to the left
            // (negative offset) gets -0.12 per frame, so it is pushed further out on the side
            // where it already stands.
            float distanceToNPC          = LevelManager.Instance.Players[0].gameObject.transform.position.x - this.gameObject.transform.position.x;
            float directionSpeed         = 0.12f;

            if (distanceToNPC < 0)
            {
                directionSpeed = directionSpeed * -1;
            }

            while (_isKeepMoving)
			{
                // Checked once per frame; if the player already stands beyond
                // MovePlayerDistanceFromNpc, the loop ends without any push.
                if (Mathf.Abs(LevelManager.Instance.Players[0].gameObject.transform.position.x - this.gameObject.transform.position.x) > MovePlayerDistanceFromNpc)
				{
					_isKeepMoving = false;
                }
				else
				{
					LevelManager.Instance.Players[0].gameObject.GetComponent<BGCorgiController>().AddHorizontalForce(directionSpeed);

					yield return null;
				}
			}

			// Zeroes the horizontal force built up by the pushes before the dialog starts.
			LevelManager.Instance.Players[0].gameObject.GetComponent<BGCorgiController>().SetHorizontalForce(0f);

            StartDialogPhase2();
        }

		protected void StartDialogPhase2()
		{
            PersistentSingleton<HUDController>.Instance.SetConrollerButtons();
			SetDialogPosition();

			Flowchart tempFlowChart = PersistentSingleton<GameManager>.Instance.Flowchart;

            if (tempFlowChart)
            {
                Block block = tempFlowChart.FindBlock(FungusBlockId);


                // When the id is set but the flowchart has no such block, the block named
                // MissingBlock is used instead. An empty id runs no block, but the completion
                // callback is still installed.
                if (block == null && FungusBlockId!="")
                {
                    block = tempFlowChart.FindBlock("MissingBlock");
                }

                // Assigned with =, which replaces any earlier callback, so the flowchart ends by
                // calling this instance's DialogFinish.
                tempFlowChart.OnCompleteAction = new System.Action(DialogFinish);

                if (FungusBlockId != "")
                {
                    if (DoSetFungusVariable)
                    {
                        tempFlowChart.SetIntegerVariable(FunugsIntVariableName, FunugsIntVariableValue);
                    }
                    StartCoroutine(block.Execute());
                }
			}

            if (IsNPC)
			{
				if(_animator != null)
				{
					Helpers.ResetParameters(_animator);
					_animator.SetBool("Talk", true);

					if (NPCFlipTowardsPlayerOnDialogStart)
					{
						Vector3 playerPosition = LevelManager.Instance.Players[0].gameObject.transform.position;
						// distToPlayer > 0 means the player stands left of the NPC. Facing comes
						// from the sprite's flipX unless a character component is present, whose
						// IsFacingRight wins. E.g. NPC at x=5, player at x=3, NPC facing right: 2
						// > 0, so the NPC flips to face left.
						float distToPlayer = transform.position.x - playerPosition.x;
						bool isFacingToRight = _spriteRenderer == null || !_spriteRenderer.flipX;
						if (_character)
						{
							isFacingToRight = _character.IsFacingRight;
						}
						if ((distToPlayer > 0 && isFacingToRight) || (distToPlayer < 0 && !isFacingToRight))
						{
							_wasFlipped = true;
							// Flip by corgi player
							if (_character)
							{
								_character.Flip();
							}
							// Flip by sprite renderer
							else if (_spriteRenderer)
							{
								_spriteRenderer.flipX = !_spriteRenderer.flipX;
							}
						}

						// player
						BGCharacter player = LevelManager.Instance.Players[0].gameObject.GetComponent<BGCharacter>();
						// The player is turned only when it faces away from this object. E.g.
						// player facing left with the NPC to its right gets flipped.
						isFacingToRight = player.IsFacingRight;
						if (!isFacingToRight && transform.position.x > playerPosition.x)
						{
							player.Flip();
						}
						else if (isFacingToRight && transform.position.x < playerPosition.x)
						{
							player.Flip();
						}
					}
                }
			}
		}

        public override void CustomEventOnTriggerExit()
        {
            base.CustomEventOnTriggerExit();
        }

        /// <summary>
        /// Called when the dialog flowchart completes
        /// </summary>
        public virtual void DialogFinish()
		{
			// Undoes what CustomEventOnTriggerButtonAction set, each part only when its matching
			// end option is true.
			IsDialogDisplayed = false;
            Enabled = true;

			if(UnFreezeCharactersOnEnd)
			{	
				BGLevelManager.Instance.UnFreezeAllCharacters();
			}
			if(EnableInputDetectionOnEnd)
			{	
				PersistentSingleton<BGInputManager>.Instance.EnablePlayerInput();
                InputManager.Instance.InputDetectionActive = true;
            }

			if(IsNPC)
			{
				if(_animator != null)
				{
					Helpers.ResetParameters(_animator);
					_animator.SetBool("Idle", true);

					if (_wasFlipped && NPCFlipBackOnDialogFinish)
					{
						_wasFlipped = false;
						// Flip by corgi player
						if (_character)
						{
							_character.Flip();
						}
						// Flip by sprite renderer
						else if (_spriteRenderer)
						{
							_spriteRenderer.flipX = !_spriteRenderer.flipX;
						}
					}
                }
            }

			// Removes this handler from the completion delegate so a later flowchart run does not
			// call it again.
			PersistentSingleton<GameManager>.Instance.Flowchart.OnCompleteAction -= DialogFinish;
            if (EventOnDialogFinished!=null)
			{
                EventOnDialogFinished.Invoke();
            }
        }

        public virtual void SetDialogPosition()
		{
			GameObject dialogObject = PersistentSingleton<HUDController>.Instance.NPCDialogBubble;
			dialogObject.GetComponent<DialogInput>().SetIsCutScene(false);
            dialogObject.SetActive(true);

            // Caches the root canvas and bubble rects that GetScreenPosition needs, so this must
            // run before that call.
            _canvasRect = (RectTransform) dialogObject.GetComponent<Canvas>().rootCanvas.transform; // Root canvas
            _rectTransform = (RectTransform) dialogObject.transform; // Dialog transform

            Vector2 screenPos = GetScreenPosition(gameObject.transform.position);
            dialogObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(screenPos.x + DialogXOffset, screenPos.y + DialogYOffset);
        }

        /// <summary>
        /// Projects the object's position through the 2D camera into viewport space (0 to 1),
        /// scales it by the root canvas size, then lowers it by the bubble's height. E.g. viewport
        /// (0.5, 0.5) on a 1920x1080 canvas with a 200-high bubble gives (960, 340); the default
        /// offsets then make it (935, 315).
        /// </summary>
        protected Vector2 GetScreenPosition(Vector2 position) // element position
        {
            Camera camera = BGLevelManager.Instance.Camera2d.GetComponent<Camera>();
            Vector2 screen = camera.WorldToScreenPoint(transform.position); // Convert world to screen position
            Vector2 viewport = camera.ScreenToViewportPoint(screen); // Convert screen to viewport
            
  			return new Vector2(viewport.x * _canvasRect.sizeDelta.x, -_rectTransform.sizeDelta.y + viewport.y * _canvasRect.sizeDelta.y);
        }

        /// <summary>
        /// Draws an editor marker 0.65 units above the object.
        /// </summary>
        protected void OnDrawGizmos()
		{
			Vector3 p = transform.position;
			p.y += 0.65f;
			MMDebug.DrawPoint(p, Colors.White, 0.1f);
		}
    }
}
