/*
 * Drives the time-freeze effect through Animator triggers and, when a particle force field is
 * present, holds its vertical force at zero while the effect plays. Awake sets the effect to
 * stopped and records the field's original vertical force so that StopTimeFreezeFX can restore it.
 */
using MoreMountains.Tools;
using UnityEngine;

public class TimeFreezeFXController : Singleton<TimeFreezeFXController>
{
	[SerializeField] private Animator _animator;
	/// <summary>
	/// Optional: every use of this field checks for its presence first, so the effect works without
	/// a force field.
	/// </summary>
	private ParticleSystemForceField _particleForceField;
	private ParticleSystem.MinMaxCurve _defaultDirectionY;

	public void Awake()
	{
		_animator.SetTrigger("StopFX");

		_particleForceField = GetComponent<ParticleSystemForceField>();
		if (_particleForceField)
		{
			// Cached before any change is made, so stopping always restores the value the field
			// started with.
			_defaultDirectionY = _particleForceField.directionY;
		}
	}

	public void PlayTimeFreezeFX()
	{
		_animator.SetTrigger("PlayFX");

		if (_particleForceField)
		{
			// A constant curve from 0 to 0 removes any vertical push while the freeze is active.
			_particleForceField.directionY = new ParticleSystem.MinMaxCurve(0, 0);
		}
	}

	public void StopTimeFreezeFX()
	{
		_animator.SetTrigger("StopFX");

		if (_particleForceField)
		{
			_particleForceField.directionY = _defaultDirectionY;
		}
	}
}
