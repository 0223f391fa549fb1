/*
 * Runs a two-handed boss fight. It tracks whether each hand has finished its sequence. On damage,
 * it sends both hands down to the ground along back-splines, fires the eye laser and raises the
 * spikes. AfterDamage then sends the hands back to where they started. StartBossFight arms the
 * fight, and a PlayerDeath event during an active fight calls Restart, which runs Reset and then
 * resets the cutscene. Start must run before Reset does anything, because Start stores the hands'
 * starting positions and sets the _wasStarted flag that Reset checks.
 */
using System;
using System.Collections.Generic;
using JALVIBEX.ConsoleManagers.Achievements;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using Pixelplacement;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

namespace MoreMountains.CorgiEngine
{
	public class BossWaterfall : MonoBehaviour, MMEventListener<CorgiEngineEvent>
	{
		public GameObject LeftHand;
		public GameObject RightHand;
		public AIActionBossWaterfallHandPlaySequence LeftHandSequencePlayer;
		public AIActionBossWaterfallHandPlaySequence RightHandSequencePlayer;
		public GameObject EyeBeam;
		public Spline EyeBeamSpline;
		public GameObject SplinesLeft;
		public GameObject Splinesright;

		public GameObject SplineBackSequenceLeft;
		public GameObject SplineBackSequenceRight;

		public GameObject HidingPlatformLeft;
		public GameObject HidingPlatformLeftBottom;
		public GameObject HidingPlatformRight;
		public GameObject HidingPlatformRightBottom;

		public BossWaterfallsCutSceneHelper BossCutScene;

		public Transform GroundPosition;
		public GameObject HeadParticles;

		public GameObject HidingPlatforms;
		public GameObject SpikesLeft;
		public GameObject SpikesRight;

		public List<HandsSequence> HandsSequenceLevel1;
		public List<HandMovementPreset> HandsMovementPresets;

		public GameObject HandClapParticle;

		[Space(10)]
		[Header("Sounds")]
		public string ClapSfxName;
		public string DamagedSfxName;
		public string LaserSfxName;
		public string DefeatedSfxName;

		#region VARIABLES

		[Space(10)]
		private bool _onDamageInvoked;
		/// <summary>
		/// Set only by StartBossFight; while it is false, OnMMEvent ignores every event.
		/// </summary>
		private bool _bossFightActive;
		public int _currentSplinePathIndex;
		public float _progress;

		private float _timer;
		private bool _isWaiting;
		private bool _wasEventOnEndTriggered;
		private bool _wasStarted;

		public bool _isHandLeftSequenceFinished;
		public bool _isHandRightSequenceFinished;

		/// <summary>
		/// The local positions are used by Reset to snap the hands back. The world positions are
		/// the targets of the back-splines in AfterDamage.
		/// </summary>
		public Vector3 _leftHandInitialPos;
		public Vector3 _leftHandInitialWorldPos;
		public Vector3 _rightHandInitialPos;
		public Vector3 _rightHandInitialWorldPos;

		private AIBrain _brain;
		private BGHealth _health;
		#endregion

		#region INITIALIZATION

		private void Awake()
		{
			_brain = gameObject.GetComponent<AIBrain>();
			_health = gameObject.GetComponent<BGHealth>();
			_bossFightActive = false;
		}

		/// <summary>
		/// On the first enable, OnEnable runs before Start, so that first Reset is skipped because
		/// _wasStarted is still false.
		/// </summary>
		public void Start()
		{
			_wasStarted = true;
			_leftHandInitialPos = LeftHand.transform.localPosition;
			_leftHandInitialWorldPos = LeftHand.transform.position;
			_rightHandInitialPos = RightHand.transform.localPosition;
			_rightHandInitialWorldPos = RightHand.transform.position;
		}

		public void SetHandLeftSequenceFinished(bool value)
		{
			_isHandLeftSequenceFinished = value;
		}

		public void SetHandRightSequenceFinished(bool value)
		{
			_isHandRightSequenceFinished = value;
		}

		/// <summary>
		/// Both flags must be true. Reset clears them.
		/// </summary>
		public bool IsBothSequenceFinished()
		{
			return _isHandLeftSequenceFinished && _isHandRightSequenceFinished;
		}
		#endregion

		#region EVENTS

		/// <summary>
		/// Stops both hands' current movement and builds a back-spline for each hand. Each spline
		/// starts at the hand and ends at ground level, then the fall plays. It also switches the
		/// brain to OnDamage, hides the platforms, fires the laser and raises the spikes.
		/// </summary>
		public void OnDamage()
		{
			if (!_onDamageInvoked)
			{
				_onDamageInvoked = true;
				LeftHandSequencePlayer.DisableCurrentMovement();
				RightHandSequencePlayer.DisableCurrentMovement();

				// Moves the spline root onto the hand and puts the first anchor on the root. The
				// second anchor goes to GroundPosition.
				SplineBackSequenceLeft.transform.position = LeftHand.transform.position;
				SplineBackSequenceLeft.transform.GetChild(0).transform.localPosition = Vector3.zero;
				SplineBackSequenceLeft.transform.GetChild(1).transform.position = GroundPosition.position;
				Vector3 sequenceLeftPos = SplineBackSequenceLeft.transform.GetChild(1).transform.localPosition;
				// Zeroing local x keeps the end anchor on the spline's own vertical axis, so the
				// hand drops straight to ground height instead of sliding toward GroundPosition's
				// x.
				sequenceLeftPos.x = 0f;
				SplineBackSequenceLeft.transform.GetChild(1).transform.localPosition = sequenceLeftPos;
				// Rewinds the first follower before activation, so the path plays from its start
				// and not from where the last run stopped.
				SplineBackSequenceLeft.GetComponent<Spline>().followers[0].MovementProgress = 0f;
				SplineBackSequenceLeft.GetComponent<Spline>().followers[0].percentage = 0f;
				SplineBackSequenceLeft.GetComponent<Spline>().SetActive(true);

				SplineBackSequenceRight.transform.position = RightHand.transform.position;
				SplineBackSequenceRight.transform.GetChild(0).transform.localPosition = Vector3.zero;
				SplineBackSequenceRight.transform.GetChild(1).transform.position = GroundPosition.position;
				Vector3 sequenceRightPos = SplineBackSequenceRight.transform.GetChild(1).transform.localPosition;
				sequenceRightPos.x = 0f;
				SplineBackSequenceRight.transform.GetChild(1).transform.localPosition = sequenceRightPos;
				SplineBackSequenceRight.GetComponent<Spline>().followers[0].MovementProgress = 0f;
				SplineBackSequenceRight.GetComponent<Spline>().followers[0].percentage = 0f;
				SplineBackSequenceRight.GetComponent<Spline>().SetActive(true);

				_brain.TransitionToState("OnDamage");

				// AutomaticTurnOn is cleared first, so the platforms stay off after TurnOff.
				// PlayLeftHandClapParticle sets it back to true.
				HidingPlatformLeft.GetComponent<PlatformChildrenHiding>().AutomaticTurnOn = false;
				HidingPlatformLeftBottom.GetComponent<PlatformChildrenHiding>().AutomaticTurnOn = false;
				HidingPlatformRight.GetComponent<PlatformChildrenHiding>().AutomaticTurnOn = false;
				HidingPlatformRightBottom.GetComponent<PlatformChildrenHiding>().AutomaticTurnOn = false;

				HidingPlatformLeft.GetComponent<PlatformChildrenHiding>().TurnOff();
				HidingPlatformLeftBottom.GetComponent<PlatformChildrenHiding>().TurnOff();
				HidingPlatformRight.GetComponent<PlatformChildrenHiding>().TurnOff();
				HidingPlatformRightBottom.GetComponent<PlatformChildrenHiding>().TurnOff();

				TurnOnLaser();

				SoundManager.Instance.PlaySound(DamagedSfxName, this.gameObject);

				LeftSpikesTopActive();
				RightSpikesTopActive();
			}
		}

		/// <summary>
		/// Reuses the same back-splines in the other direction. Each is deactivated, its start
		/// anchor is moved to the hand's current spot and its end anchor to the stored starting
		/// world position, then it is rewound and reactivated. Afterwards both sequence players
		/// advance, the laser is turned off and rewound, the damage guard is cleared and the spikes
		/// are lowered.
		/// </summary>
		public void AfterDamage()
		{
			SplineBackSequenceLeft.GetComponent<Spline>().SetActive(false);
			SplineBackSequenceRight.GetComponent<Spline>().SetActive(false);

			SplineBackSequenceLeft.transform.GetChild(0).transform.position = LeftHand.transform.position;
			SplineBackSequenceLeft.transform.GetChild(1).transform.position = _leftHandInitialWorldPos;

			SplineBackSequenceLeft.GetComponent<Spline>().followers[0].MovementProgress = 0f;
			SplineBackSequenceLeft.GetComponent<Spline>().followers[0].percentage = 0f;
			SplineBackSequenceLeft.GetComponent<Spline>().SetActive(true);

			SplineBackSequenceRight.transform.GetChild(0).transform.position = RightHand.transform.position;
			SplineBackSequenceRight.transform.GetChild(1).transform.position = _rightHandInitialWorldPos;	
			
			SplineBackSequenceRight.GetComponent<Spline>().followers[0].MovementProgress = 0f;
			SplineBackSequenceRight.GetComponent<Spline>().followers[0].percentage = 0f;
			SplineBackSequenceRight.GetComponent<Spline>().SetActive(true);

			LeftHandSequencePlayer.NextSequence();
			RightHandSequencePlayer.NextSequence();

			EyeBeam.GetComponent<LaserEyeBeam>().TurnOff();
			EyeBeamSpline.followers[0].MovementProgress = 0f;
			EyeBeamSpline.followers[0].percentage = 0f;

			_onDamageInvoked = false;

			LeftSpikesBottomActive();
			RightSpikesBottomActive();
		}

		/// <summary>
		/// Health above 1 moves the brain to WaitAfterDamage2; otherwise the laser fires again
		/// instead. For example, health 2 gives the wait state, and health 1 gives the laser.
		/// </summary>
		public void CheckLastRound()
		{
			if (_health.CurrentHealth > 1)
				_brain.TransitionToState("WaitAfterDamage2");
			else
				TurnOnLaser();
		}

		public void AfterDamageReset()
		{
			SplineBackSequenceLeft.GetComponent<Spline>().SetActive(false);
			SplineBackSequenceRight.GetComponent<Spline>().SetActive(false);
		}

		/// <summary>
		/// The sweep runs forward unless a roll of a three-sided die comes up 1, in which case it
		/// runs backwards. The follower is rewound either way, so every sweep starts from an end of
		/// the path.
		/// </summary>
		public void TurnOnLaser()
		{
			EyeBeam.GetComponent<LaserEyeBeam>().TurnOn();

			EyeBeamSpline.direction = SplineDirection.Forward;
			if (MMMaths.RollADice(3) == 1)
				EyeBeamSpline.direction = SplineDirection.Backwards;
			EyeBeamSpline.followers[0].MovementProgress = 0f;
			EyeBeamSpline.followers[0].percentage = 0f;

			SoundManager.Instance.PlaySound(LaserSfxName, this.gameObject);
		}

		/// <summary>
		/// DOTween moves the spikes to local y 0.32 over 0.15 seconds. The Bottom variants tween
		/// back to 0.
		/// </summary>
		public void LeftSpikesTopActive()
		{
			SpikesLeft.transform.DOLocalMoveY(0.32f, 0.15f);
		}

		public void LeftSpikesBottomActive()
		{
			SpikesLeft.transform.DOLocalMoveY(0f, 0.15f);
		}

		public void RightSpikesTopActive()
		{
			SpikesRight.transform.DOLocalMoveY(0.32f, 0.15f);
		}

		public void RightSpikesBottomActive()
		{
			SpikesRight.transform.DOLocalMoveY(0f, 0.15f);
		}

		public void PlayPrepareHitSound()
		{
		}

		/// <summary>
		/// Stop before Play restarts the effect even if it is already playing. This also re-arms
		/// all four hiding platforms, undoing what OnDamage and Reset switched off. The right-hand
		/// version plays only the particles and the sound.
		/// </summary>
		public void PlayLeftHandClapParticle()
		{
			ParticleSystem particles =
				Helpers.PlayParticleLevel(HandClapParticle, LeftHand, false, false, default(Vector3));
			if (particles)
			{
				particles.Stop();
				particles.Play();
			}
			SoundManager.Instance.PlaySound(ClapSfxName, this.gameObject);

			HidingPlatformLeft.GetComponent<PlatformChildrenHiding>().AutomaticTurnOn = true;
			HidingPlatformLeftBottom.GetComponent<PlatformChildrenHiding>().AutomaticTurnOn = true;
			HidingPlatformRight.GetComponent<PlatformChildrenHiding>().AutomaticTurnOn = true;
			HidingPlatformRightBottom.GetComponent<PlatformChildrenHiding>().AutomaticTurnOn = true;

			HidingPlatformLeft.GetComponent<PlatformChildrenHiding>().IsActivated = true;
			HidingPlatformLeftBottom.GetComponent<PlatformChildrenHiding>().IsActivated = true;
			HidingPlatformRight.GetComponent<PlatformChildrenHiding>().IsActivated = true;
			HidingPlatformRightBottom.GetComponent<PlatformChildrenHiding>().IsActivated = true;
		}

		public void PlayRightHandClapParticle()
		{
			SoundManager.Instance.PlaySound(ClapSfxName, this.gameObject);

			ParticleSystem particles =
				Helpers.PlayParticleLevel(HandClapParticle, RightHand, false, false, default(Vector3));
			if (particles)
			{
				particles.Stop();
				particles.Play();
			}
		}

		/// <summary>
		/// Each enable resets the fight. This does nothing until Start has run.
		/// </summary>
		private void OnEnable()
		{
			this.MMEventStartListening<CorgiEngineEvent>();
			Reset();
		}

		private void OnDisable()
		{
			this.MMEventStopListening<CorgiEngineEvent>();
		}

		/// <summary>
		/// Only PlayerDeath is handled, and only while a fight is active.
		/// </summary>
		public void OnMMEvent(CorgiEngineEvent corgiEngineEvent)
		{
			if (!_bossFightActive)
			{
				return;
			}
			switch (corgiEngineEvent.EventType)
			{
				case CorgiEngineEventTypes.PlayerDeath:
					Restart();
					break;
			}
		}
		#endregion

		#region BEHAVIOUR

		/// <summary>
		/// Unity also calls a method named Reset in the editor; the _wasStarted check keeps that
		/// call inert. Order matters here: hand movement stops and the back-splines are deactivated
		/// before the sequence players reset. The hands are moved to their starting positions only
		/// after every path spline has been rewound and deactivated.
		/// </summary>
		public void Reset()
		{
			if (_wasStarted)
			{
				_onDamageInvoked = false;
				_bossFightActive = false;
				
				if (_brain)
				{
					// Deactivating the brain and zeroing its state time keeps the AI idle in Wait
					// until StartBossFight sets BrainActive again.
					_brain.BrainActive = false;
					_brain.TransitionToState("Wait");
					_brain.TimeInThisState = 0;
				}

				_progress = 0f;
				_currentSplinePathIndex = 0;

				EyeBeam.GetComponent<LaserEyeBeam>().TurnOff();
				EyeBeamSpline.followers[0].MovementProgress = 0f;
				EyeBeamSpline.followers[0].percentage = 0f;

				_isHandLeftSequenceFinished = false;
				_isHandRightSequenceFinished = false;

				LeftSpikesBottomActive();
				RightSpikesBottomActive();

				LeftHandSequencePlayer.DisableCurrentMovement();
				RightHandSequencePlayer.DisableCurrentMovement();
				AfterDamageReset();

				LeftHandSequencePlayer.Reset();
				RightHandSequencePlayer.Reset();

				// Children without a Spline are skipped. For each spline, the first follower is
				// rewound and stopped, and the spline is deactivated.
				for (int i = 0; i < SplinesLeft.transform.childCount; i++)
				{
					Spline spline = SplinesLeft.transform.GetChild(i).GetComponent<Spline>();
					if (spline != null)
					{
						spline.followers[0].percentage = 0f;
						spline.followers[0].IsActive = false;
						spline.SetActive(false);
					}
				}

				for (int i = 0; i < Splinesright.transform.childCount; i++) 
				{
					Spline spline = Splinesright.transform.GetChild(i).GetComponent<Spline>();
					if (spline != null) 
					{
						spline.followers[0].percentage = 0f;
						spline.followers[0].IsActive = false;
						spline.SetActive(false);
					}
				}

				LeftHand.transform.localPosition = _leftHandInitialPos;
				RightHand.transform.localPosition = _rightHandInitialPos;
				LeftHand.transform.localPosition = _leftHandInitialPos;
				RightHand.transform.localPosition = _rightHandInitialPos;

				// The platforms are hard reset, then left deactivated with automatic turn-on off.
				// StartBossFight turns them on again.
				HidingPlatformLeft.GetComponent<PlatformChildrenHiding>().HardReset();
				HidingPlatformLeftBottom.GetComponent<PlatformChildrenHiding>().HardReset();
				HidingPlatformRight.GetComponent<PlatformChildrenHiding>().HardReset();
				HidingPlatformRightBottom.GetComponent<PlatformChildrenHiding>().HardReset();

				HidingPlatformLeft.GetComponent<PlatformChildrenHiding>().IsActivated = false;
				HidingPlatformLeftBottom.GetComponent<PlatformChildrenHiding>().IsActivated = false;
				HidingPlatformRight.GetComponent<PlatformChildrenHiding>().IsActivated = false;
				HidingPlatformRightBottom.GetComponent<PlatformChildrenHiding>().IsActivated = false;

				HidingPlatformLeft.GetComponent<PlatformChildrenHiding>().AutomaticTurnOn = false;
				HidingPlatformLeftBottom.GetComponent<PlatformChildrenHiding>().AutomaticTurnOn = false;
				HidingPlatformRight.GetComponent<PlatformChildrenHiding>().AutomaticTurnOn = false;
				HidingPlatformRightBottom.GetComponent<PlatformChildrenHiding>().AutomaticTurnOn = false;
			}
		}

		/// <summary>
		/// Invoke looks up CutSceneRestart by its string name, so renaming that method needs this
		/// string changed too. The 0.01 second delay runs the cutscene reset after this Reset has
		/// finished.
		/// </summary>
		public void Restart()
		{
			Reset();
			Invoke("CutSceneRestart", 0.01f);
		}

		private void CutSceneRestart()
		{
			BossCutScene.Reset();
		}

		#endregion

		#region BOSS FIGHT BEHAVIOUR

		/// <summary>
		/// Shows the platforms and activates the brain. Once _bossFightActive is set, player deaths
		/// restart the fight. It also activates a checkpoint and saves. A scene object named
		/// CP_WaterfallsBossFight with a BGCheckPoint must exist, or the Find chain throws before
		/// the save and the music change.
		/// </summary>
		public void StartBossFight()
		{
			HidingPlatformLeft.GetComponent<PlatformChildrenHiding>().TurnOn();
			HidingPlatformLeftBottom.GetComponent<PlatformChildrenHiding>().TurnOn();
			HidingPlatformRight.GetComponent<PlatformChildrenHiding>().TurnOn();
			HidingPlatformRightBottom.GetComponent<PlatformChildrenHiding>().TurnOn();

			_brain.BrainActive = true;
			_bossFightActive = true;
			GameObject.Find("CP_WaterfallsBossFight").GetComponent<BGCheckPoint>().ActivateCheckpoint(true);
			SaveLoad.SaveGame(false);
			Debug.Log("start boss fight");
			SoundManager.Instance.SetBossMusic(BossMusic.corruptor);
		}

		/// <summary>
		/// ContextMenu lets this run from the inspector. It makes the first player immune to damage
		/// when there is one, swaps the boss music for the defeat sound, plays the outro cutscene,
		/// unlocks Corruptor and counts the achievement.
		/// </summary>
		[ContextMenu("END")]
		public void BossDefeatedCutScene()
		{
			Debug.Log("END of boss");
			if (LevelManager.Instance != null)
			{
				if (LevelManager.Instance.Players[0] != null &&
					LevelManager.Instance.Players[0].GetComponent<BGHealth>() != null)
				{
					LevelManager.Instance.Players[0].GetComponent<BGHealth>().DamageDisabled();
				}
			}
			SoundManager.Instance.StopBossMusic();
			SoundManager.Instance.PlaySound(DefeatedSfxName, this.gameObject);
			
			CutScenesManager.Instance.PlayCutscene(CutScenesID.CorruptorOutro);
			MMEventManager.TriggerEvent(new UnlockablesEvent("Corruptor",UnlockableEventType.Simple,true));
			AchievementsManager.Instance.UpdateAchievementProgress(YesterMorrowAchievements.NOT_EVEN_STONE_WILL_PROTECT_YOU);
		}
		#endregion

		#region BOSS SEQUENCE ARRAYS

		/// <summary>
		/// Pairs a left-hand and a right-hand list of preset names under one name, plus a speed
		/// multiplier that defaults to 1.
		/// </summary>
		[Serializable]
		public class HandsSequence
		{
			public string SequenceName;
			[Reorderable(null, "Left Hand Sequence")]
			public HandSequenceList LeftHandSequence;
			[Reorderable(null, "Right Hand Sequence")]
			public HandSequenceList RightHandSequence;
			public float SpeedMultiplier = 1f;
		}

		[Serializable]
		public class HandSequenceList : ReorderableArray<HandSequence>
		{
		}

		/// <summary>
		/// Holds only the name of a HandMovementPreset.
		/// </summary>
		[Serializable]
		public class HandSequence
		{
			public string PresetName = "";
		}


		[Serializable]
		public class HandMovementPreset
		{
			public string PresetName = "";
			[Reorderable(null, "Movements")]
			public PresetMovementsList Movements;
			public UnityEvent EventOnPresetEndReached;
		}

		[Serializable]
		public class PresetMovementsList : ReorderableArray<PresetMovement>
		{
		}

		[Serializable]
		public class PresetMovement
		{
			public Spline SplinePath;
			public float DelayOnStart;
			public float DelayOnEnd;
			public UnityEvent EventOnStart;
			public UnityEvent EventOnEndReached;
			public float Speed = 0.05f;
		}
		#endregion
	}
}
