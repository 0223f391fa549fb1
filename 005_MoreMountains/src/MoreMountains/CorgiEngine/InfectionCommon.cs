/*
 * Plays an infection's idle, stop and explosion sounds through the SoundManager singleton, keyed
 * to this GameObject. Unity calls OnEnable before Start on the first activation, while _isStarted
 * is still false, so Start sets the flag and then calls OnEnable itself. After that, each enable
 * starts the idle sound, and each disable goes through Reset to stop every sound on the object.
 */
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	public class InfectionCommon : MonoBehaviour
	{
		[Header("Sounds")]
		public string IdleSfxName;
		public string IdleStopSfxName;
		public string ExplodeSfxName;

		private bool _isStarted;

		private void Start()
		{
			_isStarted = true;
			OnEnable();
		}

		/// <summary>
		/// Plays the stop sound and then the explosion sound. It does not stop the idle loop
		/// itself.
		/// </summary>
		public void DamageMainInfection()
		{
			if (SoundManager.Instance != null)
			{
				SoundManager.Instance.PlaySound(IdleStopSfxName, gameObject);
				SoundManager.Instance.PlaySound(ExplodeSfxName, gameObject); 
			}
		}

		public void Reset()
		{
			if (_isStarted && SoundManager.Instance != null)
			{
				SoundManager.Instance.StopAllSoundsOnGameObject(gameObject);
			}
		}

		protected void OnEnable()
		{
			if (_isStarted && SoundManager.Instance != null)
			{
				SoundManager.Instance.PlaySound(IdleSfxName, gameObject);
			}
		}

		protected void OnDisable()
		{
			if (_isStarted)
			{
				Reset();
			}
		}
	}
}
