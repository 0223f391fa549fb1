/*
 * Hazard whose phase hooks from HazardBasic drive a fire particle and a separate damage object.
 * Idle and Preparing stop the fire and turn the damage off. Active plays the fire and opens a
 * damage window inside ActiveTime using delayed calls by name. Every hook except
 * AfterActivationAction, and both delayed calls, do nothing once _isActivated is false, and
 * MakeInactiveOnEnd sets that state after a cycle. OnValidate sets the horizontal or vertical
 * orientation in the editor.
 */
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class FireWisp : HazardBasic
    {
        /// <summary>
        /// Damage goes on this long after Active starts and off this long before ActiveTime ends,
        /// e.g. ActiveTime 1 with 0.1 and 0.1 gives a window from 0.1 s to 0.9 s.
        /// </summary>
        public float DelayForDamageObjectActivation = 0.1f;
        public float DelayForDamageObjectInactivation = 0.1f;
        [Space(10)]
        [Header("Fire Wisp Objects")]
        public GameObject DamageObject;
        public GameObject FireEffectObject;

        [Space(10)]
        public bool IsHorizontal = true;
        public bool MakeInactiveOnEnd;

        protected ParticleSystem _fireParticle;
        protected ParticleSystem.MainModule _fireParticleMainModule;
        private const float _tileWidth = 0.32f;
        public override void Start()
        {
            // Setup only runs in play mode, so the particle and base logic aren't started outside
            // play.
            if (!Application.isPlaying)
            {
                return;
            }
            base.Start();
            _fireParticle = FireEffectObject.transform.GetChild(0).gameObject.GetComponent<ParticleSystem>();
            _fireParticleMainModule = _fireParticle.main;
            // Unity doesn't let duration change while the system plays, so it is stopped, set to
            // ActiveTime and played again.
            _fireParticle.Stop();
            _fireParticleMainModule.duration = ActiveTime;
            _fireParticle.Play();
        }

        protected void OnValidate()
        {
            SetSizes();
        }

        private void SetSizes()
        {
            // This starting value is overwritten in both branches below.
            var rotate = gameObject.transform.localRotation;

            if (_fireParticle == null)
            {
                _fireParticle = FireEffectObject.transform.GetChild(0).gameObject.GetComponent<ParticleSystem>();
            }

            // MainModule is a struct, but its setters write straight to the particle system, so
            // changing this copy is enough.
            var main = _fireParticle.main;
            if (IsHorizontal)
            {
                rotate = Quaternion.identity;
                // Start rotations are in radians: PI*0.5 is 90°, and the vertical case turns the
                // object -90° on Z and uses -PI for the particles.
                main.startRotationZ = Mathf.PI * 0.5f;
                main.startRotationY = 0f;
                main.startRotationX = 0f;
            }
            else
            {
                rotate = Quaternion.Euler(0f, 0f, -90f);
                main.startRotationZ = -Mathf.PI;
                main.startRotationY = 0f;
                main.startRotationX = 0f;
            }

            gameObject.transform.localRotation = rotate;
        }

        public override void IdleAction()
        {
            if (!_isActivated)
            {
                return;
            }
            base.IdleAction();
            DamageObjectSetInactive();
            if (_fireParticle)
            {
                _fireParticle.Stop();
            }
        }
        public override void PreparingAction()
        {
            if (!_isActivated)
            {
                return;
            }
            base.PreparingAction();
            DamageObjectSetInactive();
            if (_fireParticle)
            {
                _fireParticle.Stop();
            }
        }
        public override void ActiveAction()
        {
            if (!_isActivated)
            {
                return;
            }
            base.ActiveAction();
            if (_fireParticle)
            {
                _fireParticle.Play();
            }
            // The two calls run later, at their own delays, and each checks _isActivated again
            // when it runs.
            Invoke("DamageObjectSetActive", DelayForDamageObjectActivation);
            Invoke("DamageObjectSetInactive", ActiveTime - DelayForDamageObjectInactivation);
        }

        public override void AfterActivationAction()
        {
            // Once SetInactivated runs, the hooks and delayed calls that check _isActivated do
            // nothing.
            base.AfterActivationAction();
            if (MakeInactiveOnEnd)
            {
                SetInactivated();
            }
        }

        private void DamageObjectSetActive()
        {
            if (!_isActivated)
            {
                return;
            }
            if (DamageObject)
            {
                DamageObject.SetActive(true);
            }
        }

        private void DamageObjectSetInactive()
        {
            if (!_isActivated)
            {
                return;
            }
            if (DamageObject)
            {
                DamageObject.SetActive(false);
            }
        }

    }
}
