/*
 * Cycles an Animator's "IdleAnimId" through the entries of IdleIdParameters, keeping each idle for
 * a random number of IdleRandom calls. It also plays a default idle sound through the SoundManager
 * singleton.
 */
using UnityEngine;
using System;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
    [Serializable]
    public class IdleIdParameter
    {
        public int IdleId;

        [Header("Sounds")]
        public string IdleSfxName;

        public int MinRepeat = 1;
        public int MaxRepeat = 2;
    }

    public class RandomIdle : MonoBehaviour
    {
        [Header("Sounds")]
        public string IdleDefaultSfxName;

        protected Animator _animator;

        public IdleIdParameter[] IdleIdParameters;

        protected int _randomIdleId = 0;
        protected int _shouldPlayCounter = 0;
        /// <summary>
        /// Starting at -1 against a target of 0 makes the first call only count. The second call
        /// advances the id to 1, so id 0 is not chosen first.
        /// </summary>
        protected int _playedCounter   = -1;

        protected void Start()
        {
            _animator = GetComponent<Animator>();
        }

        public void IdleRandom()
        {
            if (IdleIdParameters == null || IdleIdParameters.Length == 0)
                return;

            // Until the repeat count is used up, a call only counts the repeat and leaves the
            // animation unchanged.
            if (_playedCounter < _shouldPlayCounter)
            {
                _playedCounter++;
                return;
            }

            _randomIdleId ++;
            if (_randomIdleId >= IdleIdParameters.Length)
                _randomIdleId = 0;

            // The integer Random.Range excludes its maximum, so the defaults of 1 and 2 always
            // give exactly 1 repeat.
            _shouldPlayCounter = UnityEngine.Random.Range(IdleIdParameters[_randomIdleId].MinRepeat, IdleIdParameters[_randomIdleId].MaxRepeat);
            _playedCounter = 0;

            _animator.SetInteger("IdleAnimId", _randomIdleId);
        }

        public void PlayDefaultIdleSfx()
        {          
            // Nothing plays if the name is empty or there is no SoundManager instance.
            if (IdleDefaultSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
                PersistentSingleton<SoundManager>.Instance.PlaySound(IdleDefaultSfxName, gameObject);
        }
    }
}
