/*
 * Plays a sound for an emitter when it is enabled after the level has started. When it is
 * disabled, it plays a stop sound and silences the object. StartEmitSound and StopEmitSound are
 * virtual, and each is skipped when no name is set or no SoundManager exists. Reset combines the
 * stop sound with stopping every sound on the object.
 */
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;

namespace MoreMountains.CorgiEngine
{
    public class EmitterSound : MonoBehaviour 
    {
        [Header("Sounds")] 
        public string EmitSfxName;
        public string EmitStopSfxName;
        
        protected bool _wasStarted;

        protected void Awake()
        {
        }

        protected void Start()
        {
            _wasStarted = true;
        }

        public virtual void StartEmitSound()
        {
            if (EmitSfxName != ""
                && (PersistentSingleton<SoundManager>.Instance != null))
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(EmitSfxName, gameObject);
            }
        }

        public virtual void StopEmitSound()
        {
            if (EmitStopSfxName != ""
                && (PersistentSingleton<SoundManager>.Instance != null))
            {
                PersistentSingleton<SoundManager>.Instance.PlaySound(EmitStopSfxName, gameObject);
            }
        }

        public void Reset()
        {
            // Acts only after Start has run; Unity also calls a method named Reset on components
            // in the editor, and this check keeps that call from playing sounds.
            if (_wasStarted == true)
            {
                StopEmitSound();
                if (PersistentSingleton<SoundManager>.Instance != null)
                {
                    PersistentSingleton<SoundManager>.Instance.StopAllSoundsOnGameObject(gameObject);
                }
            }
        }

        protected void OnEnable()
        {
            // Objects enabled before BGLevelManager reports the level as started stay silent until
            // StartEmitSound is called directly.
            if (Singleton<BGLevelManager>.Instance != null
                && BGLevelManager.Instance.IsLevelStarted == true)
            {
                StartEmitSound();
            }
        }

        /// <summary>
        /// On disable, turns off the sound
        /// </summary>
        protected void OnDisable()
        {
            if (_wasStarted == true)
            {
                Reset();
            }
        }
    }
}
