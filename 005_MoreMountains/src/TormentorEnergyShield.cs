/*
 * Controls the boss's energy shield, which drops while the boss stands in light areas and returns
 * once it has left all of them. Turning the shield off hides the defensive collider and bomb
 * deflector, makes the damage controller vulnerable and starts the crystal flicker. This happens
 * either at once or at the end of a fade, and turning the shield on reverses each step. Fades use
 * the same SmoothStep loop on sprite alpha and light intensity, and each call stops running
 * coroutines first, so the latest request wins. _lightAreasTriggered counts overlapping light
 * areas.
 */
using System.Collections;
using MoreMountains.CorgiEngine;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;

public class TormentorEnergyShield : MonoBehaviour
{
	[SerializeField] private float _fadeDuration = 0.5f;

	[SerializeField] private TormentorDamageController _damageController;
	
	[SerializeField] private TormentorCrystal _tormentorCrystal;
	
	[SerializeField] private GameObject _bombDeflector;
	
	[SerializeField] private GameObject _defensiveShieldCollider;
	[SerializeField] private ParticleSystem[] _particleFX;
	[SerializeField] private SpriteRenderer _energyShieldSprite;
	[SerializeField] private Light2D _energyShieldLight;

	/// <summary>
	/// Full alpha and light intensity captured in Start and used as the fade-in targets.
	/// </summary>
	private float _originalShieldAlpha;
	private float _originalShieldLightIntensity;

	private Coroutine _turnOnCoroutine;
	private Coroutine _turnOffCoroutine;
	
	private int _lightAreasTriggered;

	private bool _enabled;
	
	public void Start()
	{
		_originalShieldAlpha = _energyShieldSprite.color.a;
		_originalShieldLightIntensity = _energyShieldLight.intensity;
		Enable();
	}

	public void Enable()
	{
		gameObject.SetActive(true);
		_enabled = true;
	}

	/// <summary>
	/// The immediate turn-off starts no coroutine, so it still works right after the object has
	/// been deactivated.
	/// </summary>
	public void Disable()
	{
		_enabled = false;
		_lightAreasTriggered = 0;
		gameObject.SetActive(false);
		TurnOffShield(true);
	}

	public void EnterLightArea()
	{
		if (!_enabled)
		{
			return;
		}
		
		// Each entry restarts the fade-out, even when the shield is already down.
		_lightAreasTriggered++;
		TurnOffShield(false);
	}

	public void ExitLightArea()
	{
		if (!_enabled)
		{
			return;
		}
		
		// For example, entering areas A and B gives 2. Leaving A gives 1 and the shield stays off;
		// leaving B gives 0 and the fade-in starts. Because the check is <= 0, an exit with no
		// matching entry also turns the shield on.
		_lightAreasTriggered--;

		if (_lightAreasTriggered <= 0)
		{
			TurnOnShield();
		}
	}

	public void TurnOnShield(bool turnOnInmediately = false)
	{
		StopAllCoroutines();

		if (SoundManager.Instance != null)
		{
			SoundManager.Instance.PlaySound("tormentor_shield_activated", gameObject);
		}

		// The activated sound plays on every call; the on sound plays once the shield is fully up.
		if (turnOnInmediately)
		{
			var shieldColor = _energyShieldSprite.color;
			shieldColor.a = _originalShieldAlpha;
			_energyShieldSprite.color = shieldColor;
			_defensiveShieldCollider.SetActive(true);
			_bombDeflector.SetActive(true);
			_damageController.SetVulnerable(false);
			_tormentorCrystal.TurnFlickerOff();
			
			if (SoundManager.Instance != null)
			{
				SoundManager.Instance.PlaySound("tormentor_shield_on", gameObject);
			}
		}
		else
		{
			StartCoroutine(TurnOnShield_Coroutine());	
		}
	}

	public void TurnOffShield(bool turnOffInmediately = false)
	{
		StopAllCoroutines();
		
		if (turnOffInmediately)
		{
			var shieldColor = _energyShieldSprite.color;
			shieldColor.a = 0;
			_energyShieldSprite.color = shieldColor;
			_defensiveShieldCollider.SetActive(false);
			_bombDeflector.SetActive(false);
			_damageController.SetVulnerable(true);
			_tormentorCrystal.TurnFlickerOn();
		
			if (SoundManager.Instance != null)
			{
				SoundManager.Instance.PlaySound("tormentor_shield_deactivated", gameObject);
			}
		}
		else
		{
			// SetVulnerable(true) runs only when the fade-out ends, so the boss stays invulnerable
			// while the shield fades. Likewise, during a fade-in it stays vulnerable until the
			// fade ends.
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
		_bombDeflector.SetActive(true);
		_damageController.SetVulnerable(false);
		_tormentorCrystal.TurnFlickerOff();
		
		if (SoundManager.Instance != null)
		{
			SoundManager.Instance.PlaySound("tormentor_shield_on", gameObject);
		}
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
		_bombDeflector.SetActive(false);
		_damageController.SetVulnerable(true);
		_tormentorCrystal.TurnFlickerOn();
		
		if (SoundManager.Instance != null)
		{
			SoundManager.Instance.PlaySound("tormentor_shield_deactivated", gameObject);
		}
	}
	
	/// <summary>
	/// Enable runs first so the object is active before TurnOnShield starts its fade coroutine. The
	/// counter is then cleared so earlier light-area entries no longer count.
	/// </summary>
	public void Restart()
	{
		Enable();
		StopAllCoroutines();
		TurnOnShield();
		_lightAreasTriggered = 0;
	}
}
