/*
 * Drives a shield made of a sprite, a 2D light, particle emitters and two collider objects, all
 * shown and hidden through a wrapper object. Start records the sprite alpha and light intensity as
 * the full-strength targets and enables the wrapper. TurnOnShield and TurnOffShield then either
 * snap straight to full or zero, or run a fade coroutine over several frames. Each turn-on or
 * turn-off first stops all running coroutines, so only one fade runs at a time and the latest call
 * wins. Restart and Disable reuse these same paths to reset the shield.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;

public class ChamberCorruptedShield : MonoBehaviour
{
	[SerializeField] private GameObject _chamberCorrupterShieldWrapper;
	[SerializeField] private float _fadeDuration = 0.5f;
	
	[SerializeField] private GameObject _defensiveShieldCollider;
	
	[SerializeField] private GameObject _physicBlockCollider;
	
	[SerializeField] private ParticleSystem[] _particleFX;
	[SerializeField] private SpriteRenderer _energyShieldSprite;
	[SerializeField] private Light2D _energyShieldLight;

	/// <summary>
	/// Full-strength targets for the fade-in, read once in Start; they stay 0 until Start has run.
	/// </summary>
	private float _originalShieldAlpha;
	private float _originalShieldLightIntensity;

	private Coroutine _turnOnCoroutine;
	private Coroutine _turnOffCoroutine;

	private bool _enabled;
	
	public void Start()
	{
		_originalShieldAlpha = _energyShieldSprite.color.a;
		_originalShieldLightIntensity = _energyShieldLight.intensity;
		Enable();
	}

	public void Enable()
	{
		_chamberCorrupterShieldWrapper.SetActive(true);
		_enabled = true;
	}

	public void Disable()
	{
		_enabled = false;
		_chamberCorrupterShieldWrapper.SetActive(false);
		TurnOffShield(true);
	}
	
	/// <summary>
	/// Returns without effect while this object is inactive in the hierarchy, because a coroutine
	/// cannot be started there. On the gradual path the physical block collider turns on at once,
	/// but the defensive collider turns on only when the fade finishes.
	/// </summary>
	public void TurnOnShield(bool turnOnInmediately = false)
	{
		if (!gameObject.activeInHierarchy)
		{
			return;
		}
		StopAllCoroutines();

		_chamberCorrupterShieldWrapper.SetActive(true);
		
		if (turnOnInmediately)
		{
			var shieldColor = _energyShieldSprite.color;
			shieldColor.a = _originalShieldAlpha;
			_energyShieldSprite.color = shieldColor;
			_energyShieldLight.intensity = _originalShieldLightIntensity;
			foreach (var fx in _particleFX)
			{
				var emission = fx.emission;
				emission.enabled = true;
			}
			_defensiveShieldCollider.SetActive(true);
			_physicBlockCollider.SetActive(true);
		}
		else
		{
			_physicBlockCollider.SetActive(true);
			StartCoroutine(TurnOnShield_Coroutine());
		}
	}

	public void TurnOffShield(bool turnOffInmediately = false)
	{
		if (!gameObject.activeInHierarchy)
		{
			return;
		}

		StopAllCoroutines();
		
		if (turnOffInmediately)
		{
			var shieldColor = _energyShieldSprite.color;
			shieldColor.a = 0;
			_energyShieldSprite.color = shieldColor;
			_defensiveShieldCollider.SetActive(false);
			_physicBlockCollider.SetActive(false);
			_chamberCorrupterShieldWrapper.SetActive(false);
		}
		else
		{
			_physicBlockCollider.SetActive(true);
			StartCoroutine(TurnOffShield_Coroutine());
		}
	}
	
	private IEnumerator TurnOnShield_Coroutine()
	{
		foreach (var fx in _particleFX)
		{
			var emission = fx.emission;
			emission.enabled = true;
		}
		
		var shieldColor = _energyShieldSprite.color;
		float t = 0;
		// t rises by deltaTime / _fadeDuration each frame. With 0.5 s at 60 fps that is about
		// 0.033 per frame, so the loop runs for roughly 30 frames. Each frame SmoothSteps from the
		// current value toward the target, which eases in quickly, and the exact values are set
		// after the loop.
		while (t < 1)
		{
			t += Time.deltaTime / _fadeDuration;
			shieldColor.a = Mathf.SmoothStep(shieldColor.a, _originalShieldAlpha, t);
			_energyShieldSprite.color = shieldColor;
			_energyShieldLight.intensity = Mathf.SmoothStep(_energyShieldLight.intensity, _originalShieldLightIntensity, t);
			yield return null; // we skip this frame
		}

		shieldColor.a = _originalShieldAlpha;
		_energyShieldSprite.color = shieldColor;
		_energyShieldLight.intensity = _originalShieldLightIntensity;
		_defensiveShieldCollider.SetActive(true);
		_physicBlockCollider.SetActive(true);
	}
	
	private IEnumerator TurnOffShield_Coroutine()
	{
		foreach (var fx in _particleFX)
		{
			var emission = fx.emission;
			emission.enabled = false;
		}
		
		var shieldColor = _energyShieldSprite.color;
		float t = 0;
		while (t < 1)
		{
			t += Time.deltaTime / _fadeDuration;
			shieldColor.a = Mathf.SmoothStep(shieldColor.a, 0, t);
			_energyShieldSprite.color = shieldColor;
			_energyShieldLight.intensity = Mathf.SmoothStep(_energyShieldLight.intensity, 0, t);
			yield return null; // we skip this frame
		}
		shieldColor.a = 0;
		_energyShieldSprite.color = shieldColor;
		_energyShieldLight.intensity = 0;
		_defensiveShieldCollider.SetActive(false);
		_physicBlockCollider.SetActive(false);
		_chamberCorrupterShieldWrapper.SetActive(false);
	}
	
	/// <summary>
	/// Re-enables the wrapper and snaps the shield to full strength with no fade, leaving no
	/// coroutine running.
	/// </summary>
	public void Restart()
	{
		Enable();
		TurnOnShield(true);
		StopAllCoroutines();
	}
}
