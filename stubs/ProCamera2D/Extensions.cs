// Stand-in for ProCamera2D extensions (shake, cinematics, letterbox, transitions): each effect runs for its duration on the frame loop, then raises its end event. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Com.LuisPedroFonseca.ProCamera2D
{
	public class ShakePreset : ScriptableObject
	{
		public Vector2 Strength = new Vector2(10f, 10f);
		public float Duration = 0.5f;
		public int Vibrato = 10;
		public float Randomness = 0.1f;
		public bool IgnoreTimeScale;
	}

	public class ConstantShakePreset : ScriptableObject
	{
	}

	/// <summary>A shake lasts its duration (scaled time unless IgnoreTimeScale), then OnShakeCompleted runs.</summary>
	public class ProCamera2DShake : BasePC2D
	{
		static ProCamera2DShake _instance;

		public static ProCamera2DShake Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = FindObjectOfType<ProCamera2DShake>();
				}
				return _instance;
			}
		}

		public List<ShakePreset> ShakePresets = new List<ShakePreset>();
		public Action OnShakeCompleted;


		Coroutine _shakeRoutine;

		protected override void Awake()
		{
			base.Awake();
			_instance = this;
		}

		protected virtual void OnDestroy()
		{
			if (_instance == this)
			{
				_instance = null;
			}
		}

		public virtual void Shake(ShakePreset preset)
		{
			if (preset == null)
			{
				return;
			}
			Shake(preset.Duration, preset.Strength, preset.Vibrato, preset.Randomness, preset.IgnoreTimeScale);
		}

		public virtual void Shake(string presetName)
		{
			for (int i = 0; i < ShakePresets.Count; i++)
			{
				if (ShakePresets[i] != null && ShakePresets[i].name == presetName)
				{
					Shake(ShakePresets[i]);
					return;
				}
			}
			Debug.LogWarning("Could not find a shake preset with the name: " + presetName);
		}

		public virtual void Shake(int presetIndex)
		{
			if (presetIndex < 0 || presetIndex >= ShakePresets.Count)
			{
				Debug.LogWarning("Could not find a shake preset with the index: " + presetIndex);
				return;
			}
			Shake(ShakePresets[presetIndex]);
		}

		public virtual void Shake(float duration, Vector2 strength, int vibrato = 10, float randomness = 0.1f, bool ignoreTimeScale = false)
		{
			if (!isActiveAndEnabled)
			{
				return;
			}
			if (_shakeRoutine != null)
			{
				StopCoroutine(_shakeRoutine);
			}
			// Strength, vibrato and randomness are ignored, and the camera never moves: the stub
			// only waits out the duration before OnShakeCompleted, unlike ProCamera2D, which
			// actually shakes the camera.
			_shakeRoutine = StartCoroutine(ShakeRoutine(duration, ignoreTimeScale));
		}

		protected virtual IEnumerator ShakeRoutine(float duration, bool ignoreTimeScale)
		{
			if (ignoreTimeScale)
			{
				yield return new WaitForSecondsRealtime(duration);
			}
			else
			{
				yield return new WaitForSeconds(duration);
			}
			_shakeRoutine = null;
			if (OnShakeCompleted != null)
			{
				OnShakeCompleted();
			}
		}

		public virtual void StopShaking()
		{
			if (_shakeRoutine != null)
			{
				StopCoroutine(_shakeRoutine);
				_shakeRoutine = null;
			}
		}
	}

	[Serializable]
	public class CinematicTarget
	{
		public Transform TargetTransform;
		public float EaseInDuration = 1f;
		/// <summary>A negative hold waits for GoToNextTarget.</summary>
		public float HoldDuration = 1f;
	}

	/// <summary>
	/// Visits each target in turn: the camera reaches it after EaseInDuration, stays HoldDuration (or until
	/// GoToNextTarget), then after EndDuration the cinematic ends with OnCinematicFinished.
	/// </summary>
	public class ProCamera2DCinematics : BasePC2D
	{
		public List<CinematicTarget> CinematicTargets = new List<CinematicTarget>();
		public float EndDuration = 1f;
		public bool UseLetterbox = true;
		public float LetterboxAmount = 0.1f;
		public float LetterboxAnimDuration = 1f;
		public UnityEvent OnCinematicStarted = new UnityEvent();
		public UnityEvent OnCinematicFinished = new UnityEvent();

		public bool IsPlaying { get; protected set; }

		Coroutine _routine;
		bool _skipHold;

		public virtual void Play()
		{
			if (IsPlaying)
			{
				return;
			}
			IsPlaying = true;
			_skipHold = false;
			ProCamera2DLetterbox letterbox = FindLetterbox();
			if (UseLetterbox && letterbox != null)
			{
				letterbox.TweenTo(LetterboxAmount, LetterboxAnimDuration);
			}
			if (OnCinematicStarted != null)
			{
				OnCinematicStarted.Invoke();
			}
			_routine = StartCoroutine(PlayRoutine());
		}

		public virtual void GoToNextTarget()
		{
			_skipHold = true;
		}

		public virtual void Stop()
		{
			if (!IsPlaying)
			{
				return;
			}
			if (_routine != null)
			{
				StopCoroutine(_routine);
				_routine = null;
			}
			Finish();
		}

		protected virtual IEnumerator PlayRoutine()
		{
			for (int i = 0; i < CinematicTargets.Count; i++)
			{
				CinematicTarget target = CinematicTargets[i];
				_skipHold = false;
				yield return new WaitForSeconds(target.EaseInDuration);
				if (target.TargetTransform != null && ProCamera2D != null)
				{
					// The camera jumps to the target in one step after EaseInDuration, unlike
					// ProCamera2D, which moves it there gradually over that time.
					ProCamera2D.MoveCameraInstantlyToPosition(target.TargetTransform.position);
				}
				if (target.HoldDuration < 0f)
				{
					while (!_skipHold)
					{
						yield return null;
					}
				}
				else
				{
					float held = 0f;
					while (held < target.HoldDuration && !_skipHold)
					{
						held += Time.deltaTime;
						yield return null;
					}
				}
			}
			yield return new WaitForSeconds(EndDuration);
			_routine = null;
			Finish();
		}

		protected virtual void Finish()
		{
			IsPlaying = false;
			ProCamera2DLetterbox letterbox = FindLetterbox();
			if (UseLetterbox && letterbox != null)
			{
				letterbox.TweenTo(0f, LetterboxAnimDuration);
			}
			if (OnCinematicFinished != null)
			{
				OnCinematicFinished.Invoke();
			}
		}

		protected ProCamera2DLetterbox FindLetterbox()
		{
			return ProCamera2D != null ? ProCamera2D.GetComponent<ProCamera2DLetterbox>() : GetComponent<ProCamera2DLetterbox>();
		}
	}

	/// <summary>Black bars: Amount (0..1 of the screen) moves linearly to the target over the duration.</summary>
	public class ProCamera2DLetterbox : MonoBehaviour
	{
		/// <summary>
		/// Only this number changes. No bars are drawn, unlike ProCamera2D's letterbox, which
		/// renders them.
		/// </summary>
		public float Amount;

		Coroutine _tween;

		public virtual void TweenTo(float targetAmount, float duration)
		{
			if (_tween != null)
			{
				StopCoroutine(_tween);
				_tween = null;
			}
			if (duration <= 0f || !isActiveAndEnabled)
			{
				Amount = targetAmount;
				return;
			}
			_tween = StartCoroutine(TweenRoutine(targetAmount, duration));
		}

		protected virtual IEnumerator TweenRoutine(float targetAmount, float duration)
		{
			float start = Amount;
			float t = 0f;
			while (t < duration)
			{
				t += Time.deltaTime;
				Amount = Mathf.Lerp(start, targetAmount, t / duration);
				yield return null;
			}
			Amount = targetAmount;
			_tween = null;
		}
	}

	/// <summary>
	/// Screen transitions: after Delay + Duration the matching Ended action runs.
	/// </summary>
	public class ProCamera2DTransitionsFX : BasePC2D
	{
		public float DurationEnter = 0.5f;
		public float DelayEnter;
		public float DurationExit = 0.5f;
		public float DelayExit;

		public Action OnTransitionEnterStarted;
		public Action OnTransitionEnterEnded;
		public Action OnTransitionExitStarted;
		public Action OnTransitionExitEnded;

		Coroutine _transition;

		public virtual void TransitionEnter()
		{
			Run(true);
		}

		public virtual void TransitionExit()
		{
			Run(false);
		}

		protected virtual void Run(bool enter)
		{
			if (_transition != null)
			{
				StopCoroutine(_transition);
				_transition = null;
			}
			_transition = StartCoroutine(TransitionRoutine(enter));
		}

		protected virtual IEnumerator TransitionRoutine(bool enter)
		{
			float delay = enter ? DelayEnter : DelayExit;
			float duration = enter ? DurationEnter : DurationExit;
			if (delay > 0f)
			{
				yield return new WaitForSeconds(delay);
			}
			Action started = enter ? OnTransitionEnterStarted : OnTransitionExitStarted;
			if (started != null)
			{
				started();
			}
			// Nothing is drawn during the transition; the stub only waits out the duration,
			// whereas ProCamera2D animates a screen effect.
			float t = 0f;
			while (t < duration)
			{
				t += Time.deltaTime;
				yield return null;
			}
			_transition = null;
			Action ended = enter ? OnTransitionEnterEnded : OnTransitionExitEnded;
			if (ended != null)
			{
				ended();
			}
		}
	}
}
