using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// An instance of this class is supposed to control our Torch instances.
	/// </summary>
	public class Torch : MonoBehaviour
	{
		// Sounds
		[Header("Sounds")]
		public string AmbientSfxName;
		protected bool _wasStarted = false;

		/// <summary>
		/// On Start we initialize our Torch
        /// </summary>
		protected void Start()
		{
			_wasStarted = true;
			Reset();
		}

		/// <summary>
		/// Reset this Torch.
		/// </summary>
		public void Reset()
		{
		}

		/// <summary>
		/// When our gameobject gets enabled, we play our sounds
		/// </summary>
		protected void OnEnable()
		{
			// OnEnable runs before Start on first activation, so the ambient sound plays only when
			// the torch is enabled again later.
			if (_wasStarted)
			{
				SoundManager.Instance.PlaySound(AmbientSfxName, this.gameObject);
			}
		}

		/// <summary>
		/// When our gameobject gets disabled, we reset
		/// </summary>
		protected void OnDisable()
		{
			if (_wasStarted)
			{
				Reset();
			}
		}
	}
}
