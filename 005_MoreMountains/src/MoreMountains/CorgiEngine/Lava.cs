/*
 * Bounces any collider tagged Player that carries a BGCorgiController upward, with a set vertical
 * speed, and plays a bounce sound.
 */
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{ 
	public class Lava : MonoBehaviour 
	{
		[Space(10)]
		[Header("Sounds")]
		public string BounceSfxName;
        public float JumpPlatformBoost = 40;
        
		protected BGCorgiController _playerController;
        
		protected void OnTriggerEnter2D(Collider2D collider)
		{
			if (collider.tag != "Player")
                return;

			_playerController = collider.GetComponent<BGCorgiController> ();
			if (_playerController == null)
                return;
            
            TramplineJump();
        }

        protected void TramplineJump()
        {
            if (_playerController)
            {
                // Uses v = sqrt(2·h·g), treating JumpPlatformBoost as the height reached. Gravity
                // is negative, so it is negated first. For example, a boost of 40 with gravity -30
                // gives sqrt(2400), which is about 49.
                _playerController.SetVerticalForce(Mathf.Sqrt(2f * JumpPlatformBoost * -_playerController.Parameters.Gravity));
                SoundManager.Instance.PlaySound(BounceSfxName, gameObject);
            }
        }
	}
}
