/*
 * Moves the player to a destination teleporter that it finds by GameObject name, or loads another
 * level at a named checkpoint. A button press is ignored while dashing or rolling. Otherwise any
 * pending bomb is discarded, an attached door is opened, and after the door's open time or a fade,
 * StartTeleport either saves and changes level or activates the target additive scene and calls
 * Teleport. DoTeleport places the player on the destination's BoxCollider2D, snaps a manually
 * updated camera and refreshes day/night state. TeleportEnd then restores the camera, input and
 * music and fires end events.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using System.Collections;
using MoreMountains.Tools;
using UnityEngine.Events;
using System;
using UnityEngine.SceneManagement;

namespace MoreMountains.CorgiEngine
{	
	public class BGTeleporter : InteractableItem
	{
		/// <summary>
		/// Resolved with GameObject.Find at activation time, so the name should be unique among
		/// active objects. The object needs a BGTeleporter to become Destination and a
		/// BoxCollider2D for placement.
		/// </summary>
		[Header("Teleporter")]
		public string DestinationTeleportName;
		public bool OnlyAffectsPlayer = true;
		/// <summary>
		/// These four flags are passed separately to the DayNightManager setters after each
		/// teleport, so more than one can be true at once.
		/// </summary>
		public bool TeleportInToHouse;
        public bool TeleportToOutdoor;
        public bool TeleportToCave;
		public bool TeleportToTemple;
		public GameObject TeleportEffect;
		public PathInTimeline PathTimeline;
		public string AmbientSfxName = "";
		
		/// <summary>
		/// When set, TeleportEnd resets the first player's animator parameters, sets Idle and
		/// re-enables the hair.
		/// </summary>
		public bool SetPlayerToIldeAfterTeleport;

		/// <summary>
		/// TeleportEnd reads the music settings and AmbientSfxName from the destination teleporter,
		/// not from the one that was used.
		/// </summary>
		[Header("Music")]
		public bool DoChangeMusicOnTeleport;
		public MusicStateStates MusicState;
		public MusicStateTensionStates MusicTension;

		[Header("Teleport to different level")]
		public bool TeleportToDifferentLevel;
		/// <summary>
		/// Cast to int for GetLevelNameById, and "wrapper" is appended to the returned name before
		/// the level is loaded.
		/// </summary>
		public Levels Level;
		public string CheckpointName;
		
		[Header("Additive scene")]
		public bool ChangeAdditiveScene;
		/// <summary>
		/// Matched against the end of each additive root's scene name. For 3, the last two
		/// characters must be "_3"; for 12, the last three must be "_12".
		/// </summary>
		public int TeleportToAdditiveScene = -1;
		[Header("House Door")]
		public GameObject DoorObject;
		public GameObject Door2Object;
		[Header("Teleporter Camera")]
		public bool TeleportCamera;
		public bool FadeToBlack;
		public float FadeDuration;
		[Header("SELDELOR Teleporter")]
		public string ItemNameToActivate;
		public bool IgnoreWhenRollingDashing = true;
		public bool ConsumeItemOnActivation = true;

		public bool TransitionEffect = true;
		public bool TransitionEffectOnEnd = true;
		public bool CameraFollow = true;
		public bool ResetCamera2dFollowSmoothness = true;
		public bool ResetCameraBoundariesOnTeleport = true;
		/// <summary>
		/// Lifts the landing point 0.01 units above the bottom edge of the destination collider.
		/// </summary>
		protected Vector3 _teleportPositionOffset = new Vector3(0, 0.01f, 0);
		public bool DoTriggerUpdate;
		public ProCamera2DTriggerBoundaries Trigger;
		public UnityEvent EventOnTeleportEnd;
		
		public UnityEvent EventOnGetTeleportedHere;

		/// <summary>
		/// Overwritten on every activation from DestinationTeleportName, so a value set by hand
		/// does not persist.
		/// </summary>
		[ReadOnly]
		public BGTeleporter Destination;
		
		/// <summary>
		/// Holds the camera's update mode while DoTeleport forces ManualUpdate; TeleportEnd writes
		/// it back about 0.2 seconds later.
		/// </summary>
		private UpdateType _cameraUpdateType;

		/// <summary>
		/// Used only by OnDrawGizmos, which caches the Find result here.
		/// </summary>
		private GameObject _teleportDestination;

		public virtual void EnableTeleport()
		{
			Enabled = true;
		}
		public virtual void DisableTeleport()
		{
			Enabled = false;
		}
		
		public override void TriggerButtonAction()
		{
			// _character is set only by OnTriggerEnter2D, so a press before any player has entered
			// does nothing.
			if (_character == null || _character != null && IgnoreWhenRollingDashing &&
			    (_character.MovementState.CurrentState == CharacterStates.MovementStates.Dashing || _character.MovementState.CurrentState == CharacterStates.MovementStates.Rolling))
			{
				return;
			}
			base.TriggerButtonAction();
		}
		
		public override void CallEventOnTriggerButtonAction()
		{
			// Any bomb the first player has triggered or thrown is discarded before the teleport
			// starts.
			if (LevelManager.Instance.Players[0] != null)
			{
				BGCharacterBomb test = LevelManager.Instance.Players[0].GetComponent<BGCharacterBomb>();
				if (test != null)
				{
					if (test._triggeredBomb || test._thrownBomb)
					{
						test.DiscardSpawnedBomb();
					}
				}
			}
			
			
			base.CallEventOnTriggerButtonAction();
			
			GameObject dest;
			
			// Looked up again in StartTeleport after additive scenes are activated, because
			// GameObject.Find only returns active objects.
			dest = GameObject.Find(DestinationTeleportName);
            if (dest)
            {
                Destination = dest.GetComponent<BGTeleporter>();                
            }

            // Priority order: a door wins over TransitionEffect, which wins over
            // TeleportToDifferentLevel. Only the final branch teleports at once with no fade.
            if (DoorObject)
            {
	            float doorOpenTime = 0f;
	            if (DoorObject.GetComponent<HouseDoor>())
	            {
					DoorObject.GetComponent<HouseDoor>().OpenDoor();
		            if (Door2Object)
		            {
			            if (Door2Object.GetComponent<HouseDoor>())
			            {
							Door2Object.GetComponent<HouseDoor>().OpenDoor();
			            }
		            }
		            
		            doorOpenTime = DoorObject.GetComponent<HouseDoor>().DoorOpenTime;
				}
	            else if (DoorObject.GetComponent<TempleDoor>())
	            {
		            DoorObject.GetComponent<TempleDoor>().OpenDoor();
		            doorOpenTime = DoorObject.GetComponent<TempleDoor>().DoorOpenTime;
	            }
	            else if (DoorObject.GetComponent<SlideDoor>())
	            {
		            DoorObject.GetComponent<SlideDoor>().OpenDoor();
		            if (Door2Object)
		            {
			            if (Door2Object.GetComponent<SlideDoor>())
			            {
							Door2Object.GetComponent<SlideDoor>().OpenDoor();
			            }
		            }
		            doorOpenTime = DoorObject.GetComponent<SlideDoor>().DoorOpenTime;
	            }

	            // The method is invoked by its string name, so renaming StartTeleport0 stops this
	            // call without a compile error.
	            Invoke("StartTeleport0", doorOpenTime);
            }
            else if (TransitionEffect)
            {
	            StartTeleport0();
            }
            else if (TeleportToDifferentLevel)
            {
				// A level change with no transition still fades. It waits 0.35 s, then
				// StartTeleport0 fades for 0.35 s and waits 0.36 s, about 0.71 s in total.
				Invoke("StartTeleport0", 0.35f);
            }
            else
            {
	            StartTeleport();
            }
		}

		private void StartTeleport0()
		{
			PersistentSingleton<HUDController>.Instance.FadeOutCamera(0.35f);
			// The 0.36 s delay is just longer than the 0.35 s fade, so the screen is fully faded
			// before the player moves.
			Invoke("StartTeleport", 0.36f);
		}

		private void StartTeleport()
        {
	        if (TeleportToDifferentLevel)
			{
				// Progress is saved and the pooled effects are disabled before the gate name is
				// stored and the new level loads.
				SaveLoad.SaveGame();
				CFX_SpawnSystem.DisableAllObjects();
				BGSpawnSystem.DisableAllObjects();
				PersistentSingleton<GameManager>.Instance.SetGateNameInDifferentScene(CheckpointName);
				string levelName = PersistentSingleton<GameManager>.Instance.GetLevelNameById((int)Level);
				PersistentSingleton<GameManager>.Instance.GoToLevel(levelName + "wrapper");
			}
			else
			{
				if (ChangeAdditiveScene)
				{
					for (int i = 0; i < Singleton<BGLevelManager>.Instance.AdditiveSceneRootObjects.Length;
					    i++)
					{
						string SceneName = Singleton<BGLevelManager>.Instance.AdditiveSceneRootObjects[i].scene.name;
						// Example: if TeleportToAdditiveScene is 2 and the scene is "Forest_2",
						// Substring(8 - 1 - 1) gives "_2", which matches, so that root is
						// activated.
						if (SceneName.Substring(SceneName.Length - TeleportToAdditiveScene.ToString().Length - 1) == "_" + TeleportToAdditiveScene.ToString())
						{
							Singleton<BGLevelManager>.Instance.AdditiveSceneRootObjects[i].SetActive(true);
						}
					}
				}
				
				GameObject dest;
				dest = GameObject.Find(DestinationTeleportName);
                if (dest)
                {
                    Destination = dest.GetComponent<BGTeleporter>();                
                }

				if (ChangeAdditiveScene)
				{
					// Clears the player's button-zone registration, so the zone of this teleporter
					// is not still held after the move.
					BGCharacterButtonActivation _characterButtonActivation = LevelManager.Instance.Players[0].GetComponent<BGCharacterButtonActivation>();
					
					if (_characterButtonActivation != null)
					{
						_characterButtonActivation.InButtonActivatedZone = false;
						_characterButtonActivation.ButtonActivatedZone = null;
					}
				}
				
				// _collider comes from the base class; the value passed here is not used by
				// Teleport itself.
				Teleport(_collider);
			}
		}
		
		/// <summary>
		/// When the player enters the teleporter's area, we check if it can be used
		/// </summary>
		/// <param name="collider">Collider.</param>
		protected override void OnTriggerEnter2D(Collider2D collider)
		{
			// Only objects tagged Player that carry a BGCharacter are recorded as _character and
			// passed on to the base handling.
			if (!collider.CompareTag("Player"))
			{
				return;
			}
			
			BGCharacter character = collider.gameObject.GetComponentNoAlloc<BGCharacter>();
			if (character == null)
			{
				return;
			}
				
			_character = character;
			
			base.OnTriggerEnter2D(collider);
		}
		
		/// <summary>
		/// On trigger exit, we restore the camera's follow smoothness
		/// </summary>
		/// <param name="collider">Collider.</param>
		protected override void OnTriggerExit2D(Collider2D collider)
		{
			// Restores the follow smoothness only while enabled and active, using the defaults
			// stored on GameManager.
			if (Enabled && collider.CompareTag("Player") 
			    && gameObject.activeInHierarchy)
			{
				base.OnTriggerExit2D(collider);

				if (ResetCamera2dFollowSmoothness)
				{
					Singleton<BGLevelManager>.Instance.Camera2d.HorizontalFollowSmoothness = PersistentSingleton<GameManager>.Instance.CameraHorizontalFollowSmoothness;
					Singleton<BGLevelManager>.Instance.Camera2d.VerticalFollowSmoothness = PersistentSingleton<GameManager>.Instance.CameraVerticalFollowSmoothness;
				}
			}
		}

		/// <summary>
		/// Teleports the character to the coordinates of the destination teleporter.
		/// </summary>
		/// <param name="collider">Collider.</param>
		protected virtual void Teleport(Collider2D collider)
		{
			// A disabled teleporter does nothing. Otherwise the effect plays at both ends and
			// follow smoothness is zeroed, so the camera jumps instead of panning.
			if (Enabled)
			{
				PlayTeleportEffect();				
				if (Destination)
					Destination.PlayTeleportEffect();

				if (ResetCamera2dFollowSmoothness)
				{
					Singleton<BGLevelManager>.Instance.Camera2d.HorizontalFollowSmoothness = 0f;
					Singleton<BGLevelManager>.Instance.Camera2d.VerticalFollowSmoothness = 0f;
				}
				
				DoTeleport();
			}
		}

		/// <summary>
		/// Waits the given scaled time before running DoTeleport.
		/// </summary>
		protected IEnumerator TeleportFxExit(float delay)
		{
			yield return new WaitForSeconds (delay);
			DoTeleport ();
		}
		protected virtual void DoTeleport()
		{
			// Without a destination nothing moves, and TeleportEnd and TriggerUpdate are not
			// started either.
			if(Destination != null)
			{
				PersistentSingleton<SoundManager>.Instance.StopAllAmbients();
				// Camera position before the move, used later to compute the vertical jump that
				// the parallax needs.
				Vector2 pipositionpre = Singleton<BGLevelManager>.Instance.Camera2d.transform.position;

				_cameraUpdateType = Singleton<BGLevelManager>.Instance.Camera2d.UpdateType;
				// ManualUpdate stops the camera from updating on its own while the player and
				// camera are moved by hand.
				Singleton<BGLevelManager>.Instance.Camera2d.UpdateType = UpdateType.ManualUpdate;
				
				BGCorgiController playerController = _player.gameObject.GetComponentNoAlloc<BGCorgiController>();
				
				if (playerController != null)
				{			
					// Resets the controller's fall altitude to the destination's height.
					playerController.ResetFallAltitude(Destination.transform.position.y);
				
					BoxCollider2D test = Destination.gameObject.GetComponent<BoxCollider2D>();
				
					// Example: collider at (10,5) with no offset and extents (1,0.5) gives
					// (9,4.51). Adding 1 to x gives 10, and adding half of a 1-unit collider
					// height to y gives 5.01. The player is centred horizontally with its feet
					// 0.01 above the box's bottom edge.
					Vector3 teleportposition = test.transform.position + (Vector3)test.offset - test.bounds.extents + _teleportPositionOffset;
					teleportposition.x += test.bounds.extents.x;
					teleportposition.y += playerController.ColliderSize.y * 0.5f;

					playerController.Teleport(teleportposition);
					Singleton<BGLevelManager>.Instance.Camera2d.MoveCameraInstantlyToPosition(teleportposition);
				}

				if (Destination)
				{
					Destination.ResetLastActivationTimestamp();
				}
				
				Singleton<BGLevelManager>.Instance.Camera2d.FollowHorizontal = CameraFollow;
				Singleton<BGLevelManager>.Instance.Camera2d.FollowVertical = CameraFollow;

				Vector2 pipositionpost = Singleton<BGLevelManager>.Instance.Camera2d.transform.position;
				// Positive when the camera moved down. For example, y going from 20 to 5 gives 15.
				float deltaY = pipositionpre.y - pipositionpost.y;
				
				Singleton<BGLevelManager>.Instance.DayNightManager.UpdateParallaxOnTeleport(deltaY);

				if (ResetCameraBoundariesOnTeleport)
				{
					Helpers.ResetCameraNumericBoundaries();
				}
				
				// TeleportEnd first waits 0.1 s in real time, so the day/night updates below run
				// before any of its steps.
				StartCoroutine(TeleportEnd());
				Singleton<BGLevelManager>.Instance.DayNightManager.SetIsInCave(TeleportToCave);
				Singleton<BGLevelManager>.Instance.DayNightManager.SetIsInTemple(TeleportToTemple);
                Singleton<BGLevelManager>.Instance.DayNightManager.SetIsInHouse(TeleportInToHouse);
                Singleton<BGLevelManager>.Instance.DayNightManager.SetIsInOutdoor(TeleportToOutdoor);
				if (TeleportToCave)
				{
					// Entering a cave always starts at full cave depth.
					Singleton<BGLevelManager>.Instance.DayNightManager.CaveDepth = 1.0f;
				}
                Singleton<BGLevelManager>.Instance.DayNightManager.UpdateColors();
				// Clouds are respawned from the Future or Past manager, depending on which
				// timeline the level is in.
				if (Singleton<BGLevelManager>.Instance.IsFuture)
				{
					Singleton<BGLevelManager>.Instance.DayNightManager.CloudsManagerFuture.GetComponent<CloudsManager>()
						.SpawnCloudsOnVisibleRandomPosition();
				}
				else
				{
					Singleton<BGLevelManager>.Instance.DayNightManager.CloudsManagerPast.GetComponent<CloudsManager>()
						.SpawnCloudsOnVisibleRandomPosition();
				}

				// Waits until the end of the frame, then retests the destination's camera boundary
				// trigger if DoTriggerUpdate is set.
				StartCoroutine(TriggerUpdate());
			}
		}

		protected virtual IEnumerator TeleportEnd()
		{
			// Real-time waits keep running even if Time.timeScale is zero.
			yield return new WaitForSecondsRealtime(0.1f);

			if (SetPlayerToIldeAfterTeleport)
			{
				Animator playerAnimator = LevelManager.Instance.Players[0].gameObject.GetComponent<Animator>();
				_player = LevelManager.Instance.Players[0].gameObject.GetComponent<BGCharacter>();
				
				Helpers.ResetParameters(playerAnimator);
				playerAnimator.SetBool("Idle", true);
				
				_player.GetHairController().EnableHair();
			}
			
			yield return new WaitForSecondsRealtime(0.1f);

			// Deactivates the additive roots in this teleporter's own scene, hiding the area just
			// left once the player is elsewhere.
			if (ChangeAdditiveScene)
			{
				for (int i = 0; i < Singleton<BGLevelManager>.Instance.AdditiveSceneRootObjects.Length; i++)
				{
					if (Singleton<BGLevelManager>.Instance.AdditiveSceneRootObjects[i].scene == gameObject.scene)
					{
						Singleton<BGLevelManager>.Instance.AdditiveSceneRootObjects[i].SetActive(false);
					}
				}
			}

			Singleton<BGLevelManager>.Instance.Camera2d.UpdateType = _cameraUpdateType;

			if (TransitionEffectOnEnd)
			{
				PersistentSingleton<HUDController>.Instance.FadeInCamera(0.35f);
			}
			
			// Fades in, waits FadeDuration in scaled time, then fades out.
			if (FadeToBlack)
			{
				MMEventManager.TriggerEvent(new MMFadeInEvent(FadeDuration));
				yield return new WaitForSeconds(FadeDuration);
				MMEventManager.TriggerEvent(new MMFadeOutEvent(FadeDuration));
			}

			if (UnFreezeCharactersOnEnd)
			{
				Singleton<BGLevelManager>.Instance.UnFreezeAllCharacters();
			}

			// enable input
			if (EnableInputDetectionOnEnd)
			{
				PersistentSingleton<BGInputManager>.Instance.EnablePlayerInput();
				Singleton<InputManager>.Instance.InputDetectionActive = true;
			}

			if (ResetCamera2dFollowSmoothness)
			{
				Singleton<BGLevelManager>.Instance.Camera2d.HorizontalFollowSmoothness = PersistentSingleton<GameManager>.Instance.CameraHorizontalFollowSmoothness;
				Singleton<BGLevelManager>.Instance.Camera2d.VerticalFollowSmoothness = PersistentSingleton<GameManager>.Instance.CameraVerticalFollowSmoothness;
			}

			if (DoorObject)
			{
				if (DoorObject.GetComponent<TempleDoor>())
				{
					DoorObject.GetComponent<TempleDoor>().CloseDoor();
				}
			}
			
			Helpers.CurrentSceneInfo();

			// The whole event is invoked once if at least one persistent target is active, and
			// inactive targets are called too. An event with only runtime listeners has a count of
			// 0 and never fires here.
			if (EventOnTeleportEnd != null)
			{
				int count = EventOnTeleportEnd.GetPersistentEventCount();
				for (int i = 0; i < count; i++)
				{
					UnityEngine.Object EventTarget = EventOnTeleportEnd.GetPersistentTarget(i);
					if (EventTarget != null && IsEventTargetActive(EventTarget))
					{
						EventOnTeleportEnd.Invoke();
						break;
					}
				}
			}
			
			// The destination's arrival event follows the same rule of invoking once if any
			// persistent target is active.
			if (Destination != null && Destination.EventOnGetTeleportedHere != null)
			{
				int count = Destination.EventOnGetTeleportedHere.GetPersistentEventCount();
				for (int i = 0; i < count; i++)
				{
					UnityEngine.Object EventTarget = Destination.EventOnGetTeleportedHere.GetPersistentTarget(i);
					if (EventTarget != null && IsEventTargetActive(EventTarget))
					{
						Destination.EventOnGetTeleportedHere.Invoke();
						break;
					}
				}
			}

			if (Destination != null)
			{
				if (Destination.DoChangeMusicOnTeleport)
				{
					PersistentSingleton<SoundManager>.Instance.SetMusicState(Destination.MusicState);
					PersistentSingleton<SoundManager>.Instance.SetMusicTension(Destination.MusicTension);
					if (Destination.AmbientSfxName != "")
					{
						PersistentSingleton<SoundManager>.Instance.PlaySound(Destination.AmbientSfxName, Destination.gameObject);
					}
				}
			}
		}
		
		/// <summary>
		/// A GameObject is checked directly and a Component through its gameObject. Any other
		/// Object type, or a destroyed target, counts as active.
		/// </summary>
		private static bool IsEventTargetActive(UnityEngine.Object target)
		{
			GameObject go = target as GameObject;
			Component component = target as Component;
			if (go == null && component != null)
			{
				go = component.gameObject;
			}
			return go == null || go.activeInHierarchy;
		}

		/// <summary>
		/// plays a visual effect on teleport, if any was set in the inspector
		/// </summary>
		protected virtual void PlayTeleportEffect()
		{
			if (TeleportEffect != null)
			{
				Helpers.PlayParticle(TeleportEffect, gameObject, false, false);
			}
		}

		protected IEnumerator TriggerUpdate()
		{
			yield return new WaitForEndOfFrame();
			if (DoTriggerUpdate)
			{
				if (Destination != null && Destination.Trigger != null)
				{
					Destination.Trigger.TestTrigger();
				}
			}
		
		}
		
		/// <summary>
		/// Replaces the base checks with only the player-type and button-ability requirements;
		/// onEnter is not used.
		/// </summary>
		protected override bool CheckConditions(Character character, CharacterButtonActivation characterButtonActivation, bool onEnter)
		{
			if (RequiresPlayerCharacter)
			{
				if (character == null)
				{
					return false;
				}
				
				if (character.CharacterType != Character.CharacterTypes.Player)
				{
					return false;
				}
			}

			if (RequiresButtonActivationAbility)
			{
				if (characterButtonActivation == null)
				{
					return false;
				}
			}
			
			return true;
		}

		/// <summary>
		/// Draws an arrow to the destination: red for Future, green for Past, white otherwise.
		/// Nothing is drawn if no object has that name.
		/// </summary>
		protected void OnDrawGizmos()
		{
			if (_teleportDestination == null)
			{
				_teleportDestination = GameObject.Find(DestinationTeleportName);
			}
		
			if (_teleportDestination)
			{
				Gizmos.color = Color.white;
				if (PathTimeline == PathInTimeline.Future)
				{
					Gizmos.color = Color.red;
				}
				else if (PathTimeline == PathInTimeline.Past)
				{
					Gizmos.color = Color.green;
				}
				Vector3 dir = _teleportDestination.transform.position - transform.position;
			
				MMDebug.DrawGizmoArrow(transform.position, dir, Gizmos.color, 1f);		
			}
		}
	}
}
