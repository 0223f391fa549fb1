/*
 * Animates a Light2D's intensity and color with a periodic wave, blending a day and a night color
 * by DayNightManager.DayTime. The light starts at MinimunIntensity; when ManualFadeInStart is set
 * the wave waits until FadeIn has finished, which sets _isFadedIn. FadeOut stops the wave and
 * fades the light down, so the two fades and Update share _isAnimatingColors and _isFadedIn to
 * decide who controls intensity.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using UnityEngine.Experimental.Rendering.Universal;

namespace MoreMountains.CorgiEngine
{
	public class LightColorAnimation : MonoBehaviour
	{
		[Header("General")]
		public bool IsAnimatingColors = true;
		public bool IsRandomPhase = false;
		public bool IsAnimatingDayNightColor = false;
		public bool AffectsColor = true;
		public bool AffectsIntensity = true;
		public bool ManualFadeInStart = true;
		public float Amplitude = 1.0f;
		public float MaximumIntensity = 1.0f;
		public float MinimunIntensity = 0.0f;
		public float Frequency = 0.5f;
		public float Offset = 0.0f;

		[Header("Day/Night")]
		public Color DayColor = Color.gray;
		public Color NightColor = Color.blue;

	    [Header("Change parameters")]
		public enColorchannels ColorChannel = enColorchannels.all;
		public enWaveFunctions WaveFunction = enWaveFunctions.sin;
	    [Range(0,1)]public float Phase = 0;

		private bool _isAnimatingColors;
		private float _originalIntensity;
		private Light2D _light;
		private bool _isFadedIn;
		private DayNight _dayNight;

		/// Use this for initialization
		void Start () 
		{
			_dayNight = BGLevelManager.Instance.DayNightManager;
			_light = gameObject.GetComponent<Light2D>();
			if (_light)
			{
				_light.color = Color.Lerp(DayColor, NightColor, _dayNight.DayTime);
				// Intensity is read before it is lowered, so the wave later scales the light's
				// authored intensity and not MinimunIntensity.
				_originalIntensity = _light.intensity;
				_isAnimatingColors = IsAnimatingColors;
				_light.intensity = MinimunIntensity;
			}

			if (IsRandomPhase)
            {
				// A random phase shifts each light on the wave, so lights with the same settings
				// do not pulse together.
				Phase = Random.Range(0.0f, 1.0f);
            }
		}

		private float _prevX;
		private float _noiseValue;

		private void Update()
		{
			if (_light == null)
				return;

			if (_isAnimatingColors)
			{
				// With ManualFadeInStart set, the wave does not touch the light until a fade has
				// completed.
				if (_isFadedIn || !ManualFadeInStart)
                {
					if (AffectsIntensity) 
					{
						// The wave scales the intensity read in Start, so an Amplitude of 1 with
						// an Offset of 0 and a sine wave swings between plus and minus that
						// intensity.
						_light.intensity = _originalIntensity * EvalWave();
					}

					if (AffectsColor) 
					{
						Color dayNightColor = Color.Lerp(DayColor, NightColor, _dayNight.DayTime);
						Color color = _light.color;
						if (ColorChannel == enColorchannels.all)
						{
							// The day/night color is recomputed each frame, so the wave follows
							// the time of day instead of a fixed base color.
							_light.color = dayNightColor * EvalWave();
						}
						else
	                    {
							// When only one channel is chosen, the other channels keep their
							// current values and only that channel follows the wave.
							if (ColorChannel == enColorchannels.red) 
							{
								_light.color = new Color(dayNightColor.r * EvalWave(), color.g, color.b, color.a);
							}
							else if(ColorChannel == enColorchannels.green) 
							{
								_light.color = new Color(color.r, dayNightColor.g * EvalWave(), color.b, color.a);
							}
							else 
							{
								_light.color = new Color(color.r, color.g, dayNightColor.b * EvalWave(), color.a);
							}
						}
					}
				}
			}
			else if (IsAnimatingDayNightColor)
            {
				_light.color = Color.Lerp(DayColor, NightColor, _dayNight.DayTime);
			}
		}
		
		public virtual void FadeIn(float duration)
		{			
			_isAnimatingColors = IsAnimatingColors;
			if (gameObject.activeInHierarchy)
				StartCoroutine(WaitForActiveLight(duration));
		}
		
		public virtual void FadeOut(float duration, System.Action OnFinishedCallback = null)
		{
			_light = gameObject.GetComponent<Light2D>();
			
			// The wave is switched off before fading, so Update stops overwriting the intensity
			// during the fade-out.
			_isAnimatingColors = false;	
			
			if (_light == null)
				return;
			
			if (gameObject.activeInHierarchy)
				StartCoroutine(FadeLight(duration, _light.intensity, MinimunIntensity, OnFinishedCallback));
		}

        public virtual IEnumerator WaitForActiveLight(float duration)
        {
            // Waits one physics step before zeroing the light, then fades it from 0 up to
            // MaximumIntensity.
            yield return new WaitForFixedUpdate();
            
			_isFadedIn = false;
			_light.intensity = 0f;
            
            if (gameObject.activeInHierarchy)
                StartCoroutine(FadeLight(duration, 0f, MaximumIntensity));
        }

        public virtual IEnumerator FadeLight(float duration, float intensityStart, float intensityEnd, System.Action OnFinishedCallback = null)
		{		
			if (_light == null)
				yield break;

			// A zero duration sets the end intensity at once and marks the light faded in, which
			// also avoids dividing by zero below.
			if (duration == 0.0f)
			{
				_light.intensity = intensityEnd;
				_isFadedIn = true;
				yield break;
			}

			float timer = 0;
			while (timer < 1.0f)
			{
				if (_light == null)
					yield break;

				// The timer runs from 0 to 1 in steps of deltaTime / duration: a 2 s fade at 60
				// fps takes about 120 frames, and SmoothStep eases both ends.
				_light.intensity = Mathf.SmoothStep(intensityStart, intensityEnd, timer);
				yield return null;
				timer += Time.deltaTime / duration;
			}
			
			_isFadedIn = true;

			if(OnFinishedCallback != null)
				OnFinishedCallback();
		}

		private float EvalWave()
		{
			float x = 0f;
			// The phase is added to time before scaling by frequency. For example, time 3.3, phase
			// 0.2 and frequency 0.5 give 1.75, which wraps to 0.75.
			float y = (Time.time + Phase) * Frequency;
			y -= Mathf.Floor(y); //normalized value (0..1)
			
			if (WaveFunction == enWaveFunctions.sin) 
			{
				x = Mathf.Sin(y * 2 * Mathf.PI);
			}
			else if (WaveFunction == enWaveFunctions.triangle) 
			{
				// The triangle rises from -1 at y 0 to 1 at y 0.5, then falls back; y 0.75 gives
				// 0.
				if (y < 0.5f)
					x = 4.0f * y - 1.0f;
				else
					x = -4.0f * y + 3.0f;
			}
			else if (WaveFunction == enWaveFunctions.square) 
			{
				if (y < 0.5f)
					x = 1.0f;
				else
					x = -1.0f;
			}
			else if (WaveFunction == enWaveFunctions.sawtooth) 
			{
				x = y;
			}
			else if (WaveFunction == enWaveFunctions.inverted_saw) 
			{
				x = 1 - y;
			}
			else if (WaveFunction == enWaveFunctions.noise) 
			{
				// y drops below its previous value only when the cycle wraps, so noise picks a new
				// random value in -1..1 once per cycle and holds it in between.
				if (y < _prevX)
					_noiseValue = 1f - UnityEngine.Random.value * 2;
				x = _noiseValue;
			}
			else 
			{
				x = 1;
			}

			_prevX = y;
					
			// Every shape is then scaled by Amplitude and shifted by Offset, so a sine wave at y
			// 0.75 gives -Amplitude + Offset.
			return (x * Amplitude + Offset);
		}
		
		public void Reset()
		{
			_isFadedIn = false;
		}

	}
}
