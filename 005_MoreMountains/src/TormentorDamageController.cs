/*
 * Counts hits on the boss while it is vulnerable. After each accepted hit, a cooldown shows an
 * effect and disables the hit colliders. Every _hitsToDamage hits, the boss wrapper advances a
 * stage and the count restarts.
 */
using System.Collections;
using MoreMountains.CorgiEngine;
using UnityEngine;

public class TormentorDamageController : MonoBehaviour
{
	[SerializeField] private AITormentorBoss _tormentorWrapper;
	
	[SerializeField] private int _hitsToDamage = 3;
	
	[SerializeField] private float _hitCooldownTime = 2f;
	
	[SerializeField] private Collider2D[] _hitColliders;
	
	[SerializeField] private GameObject _getHitFX;
	
	private bool _hitCooldownOn;
	
	private int _currentHits;

	private int _maxHits = 12;
	
	private bool _isVulnerable;

	public void GetHit()
	{
		if (!_isVulnerable)
		{
			return;
		}
		
		if (_hitCooldownOn)
		{
			return;
		}

		if (SoundManager.Instance != null)
		{
			SoundManager.Instance.PlaySound("tormentor_hit_big", gameObject);
		}

		_currentHits++;
		_hitCooldownOn = true;
		// Once the count reaches _maxHits no cooldown starts, so _hitCooldownOn stays set and
		// further hits are ignored until Restart. With the default threshold of 3, the count
		// resets first and never gets that far.
		if (_currentHits < _maxHits)
		{
			StartCoroutine(HitCooldown_Coroutine());
		}
		
		if (_currentHits >= _hitsToDamage)
		{
			_tormentorWrapper.GoToNextStage();
			_currentHits = 0;
		}
	}

	private IEnumerator HitCooldown_Coroutine()
	{
		_getHitFX.SetActive(true);
		foreach (Collider2D collider in _hitColliders)
		{
			collider.enabled = false;
		}
		
		yield return new WaitForSeconds(_hitCooldownTime);
		
		_getHitFX.SetActive(false);
		foreach (Collider2D collider in _hitColliders)
		{
			collider.enabled = true;
		}
		_hitCooldownOn = false;
	}

	public void SetVulnerable(bool isVulnerable)
	{
		_isVulnerable = isVulnerable;
	}

	public void Restart()
	{
		_hitCooldownOn = false;
		
		_isVulnerable = false;
		
		StopAllCoroutines();
		
		_currentHits = 0;
		
		_getHitFX.SetActive(false);
		
		// Colliders are re-enabled here because stopping a cooldown partway through would leave
		// them off.
		foreach (Collider2D collider in _hitColliders)
		{
			collider.enabled = true;
		}
	}
}
