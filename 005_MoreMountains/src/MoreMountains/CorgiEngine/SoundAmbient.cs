/*
 * Plays a looped ambient sound while this object is enabled and stops it when disabled.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
    public class SoundAmbient : MonoBehaviour
    {
        [Header("Sounds")]
        public string AmbientSfxName;

        protected uint _loopSfxId;

        /// <summary>
        /// Set by Start. OnEnable runs before Start on the first activation, so this flag keeps
        /// that first activation from starting the sound twice.
        /// </summary>
        protected bool _wasStarted = false;

        protected void Start() {
            _wasStarted = true;
            PlaySound();
        }
        
        void PlaySound()
        {
            // An empty name plays nothing.
            if (AmbientSfxName != "")
                _loopSfxId = SoundManager.Instance.PlayLoopedSound(AmbientSfxName, _loopSfxId, this.gameObject, false);
        }

        protected void OnEnable() {
            if (_wasStarted) {
                PlaySound();
            }
        }

        protected void OnDisable() {
            if (_wasStarted && AmbientSfxName != "" && SoundManager.Instance != null) {
                SoundManager.Instance.StopLoopingSound(_loopSfxId);
            }
        }
    }
}
