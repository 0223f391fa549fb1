/*
 * Plays one hand of the waterfall boss along spline paths, step by step, each time the AI brain
 * performs the action. The BossWaterfall component on the same object holds the data. Each
 * HandsSequenceLevel1 entry gives this hand a list of preset names and a speed multiplier, and
 * each named preset in HandsMovementPresets is an array of spline movements. PlaySequence advances
 * the current spline follower, handles delays and end events, and then steps through movement,
 * preset and sequence in that order. When the list runs out it tells the head that this hand has
 * finished.
 */
using UnityEngine;
using MoreMountains.Tools;
using Pixelplacement;


namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// Plays the movement preset sequence of one of the waterfall boss's hands.
    /// </summary>
    public class AIActionBossWaterfallHandPlaySequence : AIAction
	{
		/// <summary>
		/// Movements of the preset now playing. SetPresetMovements finds them by name, and they
		/// stay empty until OnEnterState or Reset runs SetPresetMovements.
		/// </summary>
		public BossWaterfall.PresetMovementsList _presetMovements;
		public bool IsHandLeft = true;
		private BossWaterfall _bossWaterfallHead;

		/// <summary>
		/// _sequenceIndex picks the HandsSequenceLevel1 entry, _presetInSequenceIndex the position
		/// in this hand's list, _presetMovementIndex the movement inside the preset, and
		/// _presetIndex the matching HandsMovementPresets slot, which is used to fire its end
		/// event.
		/// </summary>
		public string _presetName;
		public int _sequenceIndex = 0;
		public int _presetInSequenceIndex = 0;
		public int _presetMovementIndex = 0;
		public int _presetIndex = 0;

		/// <summary>
		/// Countdown in seconds for start and end delays, already divided by the speed multiplier.
		/// </summary>
		public float _timer = 0f;
		public bool _isWaiting = false;
		public bool _wasEventOnEndTriggered = false;
		public bool _isPresetFinished = false;
		public bool _isSequenceFinished = false;
		float _speedMultiplier = 1f;

		Spline _currentSpline;
		Spline _prevSpline;

		BossWaterfall.HandSequenceList _sequenceList;
		/// <summary>
		/// Loads only the sequence list and multiplier; presets and splines are set up when the
		/// state is entered.
		/// </summary>
		protected override void Initialization()
		{
			_bossWaterfallHead = this.gameObject.GetComponent<BossWaterfall>();
			SetSequence();
		}

		/// <summary>
		/// On PerformAction we play our sequence
		/// </summary>
		public override void PerformAction()
		{
			PlaySequence();
			base.PerformAction();
		}

		protected virtual void PlaySequence()
		{
			_timer -= Time.fixedDeltaTime; // because we're moving in FixedUpdate
			if (_timer > 0)
			{
				return;
			}
			if (_isSequenceFinished)
			{
				return;
			}
			if (!_presetMovements[_presetMovementIndex].SplinePath.IsEndReached())
			{
				_isWaiting = false;
				Spline currentSpline = _presetMovements[_presetMovementIndex].SplinePath;
				// Progress grows by Speed × multiplier × 0.001 per call, so Speed 10 at multiplier
				// 2 adds 0.02 and takes 50 calls to go from 0 to 1.
				currentSpline.followers[0].MovementProgress = Mathf.Clamp01(currentSpline.followers[0].MovementProgress + (_presetMovements[_presetMovementIndex].Speed * _speedMultiplier * 0.001f));
				currentSpline.followers[0].percentage = Mathf.Clamp01(MMEasing.GetEaseValue(currentSpline.followers[0].EasingType, currentSpline.followers[0].MovementProgress, currentSpline.followers[0].EasingMultiplicator));
			}
			else
			{
				_prevSpline = _presetMovements[_presetMovementIndex].SplinePath;
				// The flag keeps the end event to one call while the delay below is counting down.
				if (!_wasEventOnEndTriggered)
				{
					_presetMovements[_presetMovementIndex].EventOnEndReached.Invoke();
					_wasEventOnEndTriggered = true;
				}

				// With DelayOnEnd 1.5 and multiplier 2 the hand waits 0.75 s. When the timer runs
				// out, _isWaiting is still true, so the next call takes the else branch and
				// advances.
				if (_presetMovements[_presetMovementIndex].DelayOnEnd > 0 && !_isWaiting)
				{
					_timer = _presetMovements[_presetMovementIndex].DelayOnEnd / _speedMultiplier;
					_isWaiting = true;

					_prevSpline.followers[0].PrevPosition = _prevSpline.followers[0].target.transform.position;
					_prevSpline.followers[0].NewPosition = _prevSpline.followers[0].target.transform.position;
					// Seeds the follower's previous and new positions with the target's current
					// position before UpdateSpeed, as UpdateMovementSpeed does.
					_prevSpline.followers[0].UpdateSpeed();

				}
				else
				{
					_isWaiting = false;
					_wasEventOnEndTriggered = false;
					_prevSpline.followers[0].MovementProgress = 0;
					_prevSpline.followers[0].percentage = 0;
					_prevSpline.SetActive(false);
					_presetMovementIndex++;
					if (_presetMovementIndex >= _presetMovements.Length)
					{
						_presetMovementIndex = 0;
						_isPresetFinished = true;
						_bossWaterfallHead.HandsMovementPresets[_presetIndex].EventOnPresetEndReached.Invoke();
						_presetInSequenceIndex++;
						// Once the last preset of the list ends, the indexes wrap to 0 and the
						// first preset is loaded and activated below, but later calls stop at the
						// _isSequenceFinished check until OnEnterState or Reset.
						if (_presetInSequenceIndex >= _sequenceList.Count)
						{
							_presetInSequenceIndex = 0;
							_isSequenceFinished = true;
							SequenceFinished();
						}
						else
						{
							SetNextSequence();
							return;
						}
					}

					SetPresetMovements();
					UpdateMovementSpeed();
				}
			}
		}

		void SetNextSequence() // this should never get called during 1st sequence
		{
			_presetMovementIndex = 0;
			_isPresetFinished = false;
			_presetIndex = 0;
			SetPresetMovements();
		}

		/// <summary>
		/// Moves to the next level entry, never past the last one. _presetInSequenceIndex is kept,
		/// so that position must exist in the new list.
		/// </summary>
		public void NextSequence()
		{
			if (_sequenceIndex < _bossWaterfallHead.HandsSequenceLevel1.Count - 1)
			{
				_sequenceIndex++;
				SetSequence();
			}
		}

		void SetSequence()
		{
			if (IsHandLeft)
			{
				_sequenceList = _bossWaterfallHead.HandsSequenceLevel1[_sequenceIndex].LeftHandSequence;
			}
			else
			{
				_sequenceList = _bossWaterfallHead.HandsSequenceLevel1[_sequenceIndex].RightHandSequence;
			}
			_speedMultiplier = _bossWaterfallHead.HandsSequenceLevel1[_sequenceIndex].SpeedMultiplier;
		}

		void SequenceFinished()
		{
			if (IsHandLeft)
			{
				_bossWaterfallHead.SetHandLeftSequenceFinished(true);
			}
			else
			{
				_bossWaterfallHead.SetHandRightSequenceFinished(true);
			}
		}

		/// <summary>
		/// If no preset has the name, the previous movements and _presetIndex stay in place. A
		/// DelayOnStart sets the timer, so the spline does not advance until it runs out.
		/// </summary>
		void SetPresetMovements()
		{
			_presetName = _sequenceList[_presetInSequenceIndex].PresetName;
			for (int i = 0; i < _bossWaterfallHead.HandsMovementPresets.Count; i++)
			{
				if (_bossWaterfallHead.HandsMovementPresets[i].PresetName == _presetName)
				{
					_presetMovements = _bossWaterfallHead.HandsMovementPresets[i].Movements;
					_presetIndex = i;
					if (_presetMovements[_presetMovementIndex].EventOnStart != null)
					{
						_presetMovements[_presetMovementIndex].EventOnStart.Invoke();
					}

					if (_presetMovements[_presetMovementIndex].DelayOnStart > 0f)
					{
						_timer = _presetMovements[_presetMovementIndex].DelayOnStart / _speedMultiplier;
						_isWaiting = true;
					}
					break;
				}
			}
			UpdateMovementSpeed();
		}

		/// <summary>
		/// Activates the current spline and starts its follower from the previous spline's target
		/// position. On the first call there is no previous spline, so the current one is used.
		/// </summary>
		private void UpdateMovementSpeed()
		{	
			_currentSpline = _presetMovements[_presetMovementIndex].SplinePath;
			_currentSpline.SetActive(true);
			if (_prevSpline == null)
			{
				_prevSpline = _currentSpline;
			}
			_currentSpline.followers[0].PrevPosition = _prevSpline.followers[0].target.transform.position;
			_currentSpline.followers[0].NewPosition = _prevSpline.followers[0].target.transform.position;
			_currentSpline.followers[0].UpdateSpeed();	
		}

		public void DisableCurrentMovement()
		{
			_presetMovements[_presetMovementIndex].SplinePath.SetActive(false);
			_presetMovements[_presetMovementIndex].SplinePath.followers[0].percentage = 0f;
			_presetMovements[_presetMovementIndex].SplinePath.followers[0].MovementProgress = 0f;
		}

		/// <summary>
		/// Unlike OnEnterState, this also returns to the first level entry and clears the preset
		/// index and name.
		/// </summary>
		public void Reset()
		{
			// to the start
			_presetInSequenceIndex = 0;
			_presetMovementIndex = 0;
			_presetIndex = 0;
			_isPresetFinished = false;
			_isSequenceFinished = false;
			_bossWaterfallHead.SetHandLeftSequenceFinished(false);
			_bossWaterfallHead.SetHandRightSequenceFinished(false);
			_presetName = "";
			_sequenceIndex = 0;
			SetSequence();

			_timer = 0f;
			_isWaiting = false;
			_wasEventOnEndTriggered = false;

			SetPresetMovements();
			_presetMovements[_presetMovementIndex].SplinePath.SetActive(true);
		}

		/// <summary>
		/// Restarts the list of the currently selected level entry, keeping _sequenceIndex, and
		/// clears the finished flags of both hands on the head.
		/// </summary>
		public override void OnEnterState()
		{
			_presetInSequenceIndex = 0;
			_presetMovementIndex = 0;
			_isPresetFinished = false;
			_isSequenceFinished = false;
			_bossWaterfallHead.SetHandLeftSequenceFinished(false);
			_bossWaterfallHead.SetHandRightSequenceFinished(false);

			_timer = 0f;
			_isWaiting = false;
			_wasEventOnEndTriggered = false;
			SetSequence();
			SetPresetMovements();
			_presetMovements[_presetMovementIndex].SplinePath.SetActive(true);
			base.OnEnterState();
		}
	}
}
