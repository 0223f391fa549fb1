/*
 * Sweeps a lightning bolt around a fixed start point and places a small damage object where the
 * bolt first touches something in LayerMask. Start records the start and end local positions and
 * builds a cast mask that combines LayerMask with the bolt's own collision mask. Each physics step
 * while Active advances the angle, moves EndObject onto the circle and line-casts to it. The
 * inherited state callbacks switch the damage object, sparks and bolt visual on and off, and
 * ActiveAction resets the angle so each active phase begins at StartingAngle.
 */
using UnityEngine;
using DigitalRuby.ThunderAndLightning;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
    public class HazardLightningRotator : HazardBasic
    {
        [Space(10)]
        /// Lightning objects
        [Header("Lightning Objects")]
        public GameObject DamageObject;
        public GameObject StartObject;
        public GameObject EndObject;
        public GameObject LightningBoltObject;
        public GameObject BackgroundSparks;
        /// <summary>
        /// Angular speed in radians per second, because the angle feeds Mathf.Sin and Mathf.Cos
        /// directly.
        /// </summary>
        public float RotateSpeed = 5.0f;
        public float StartingAngle = 0;
        /// <summary>
        /// Circle radius in tiles; Radius 2 reaches 0.64 units from the start point.
        /// </summary>
        public float Radius = 0.1f;
        public LayerMask LayerMask;

        protected float _timerRotator;
        protected Vector2 _sourcePos;
        protected Vector2 _destinationPos;

        protected LayerMask _layerMask;

        private float _angle;
        const float _tileWidth = 0.32f;

        public override void Start()
        {
            base.Start();
            // The centre of rotation is the start point's local position captured here; moving
            // StartObject later does not move the centre.
            _sourcePos = StartObject.transform.localPosition;
            _destinationPos = EndObject.transform.localPosition;

            // Casting against both masks lets layers the bolt collides with block the ray even
            // when they are not damage targets.
            _layerMask = LayerMask | LightningBoltObject.GetComponent<LightningBoltPrefabScript>().CollisionMask;
        }

        /// <summary>
        /// On Physics update, we check for collisions if needed
        /// </summary>
        public override void FixedUpdate()
        {
            if (BGLevelManager.Instance.IsTimeFreezeActivated)
            {
                return;
            }

            base.FixedUpdate();

            /// lightning becomes active
            if (HazardState.CurrentState == HazardStates.Active)
            {
                RotateLightningBolt();
            }
        }

        private void RotateLightningBolt()
        {
            // Inside FixedUpdate, Time.deltaTime equals the fixed step, so RotateSpeed 5 with a
            // 0.02 step adds 0.1 radians per step.
            _angle += RotateSpeed * Time.deltaTime;
            // Sin drives x and Cos drives y, so angle 0 points straight up and increasing angles
            // turn clockwise toward +x.
            Vector2 offset = new Vector2(Mathf.Sin(_angle), Mathf.Cos(_angle)) * Radius * _tileWidth;
            _destinationPos = _sourcePos + offset;
            EndObject.transform.localPosition = _destinationPos;

            RaycastHit2D hit = Physics2D.Linecast(StartObject.transform.position, EndObject.transform.position, _layerMask);

            // The damage object exists only at the contact point: a hit on a LayerMask layer moves
            // it there, while no hit or a hit on a layer only in the bolt's mask hides it.
            if (hit) //if collision is detected, we move the damage object to the hit point
            {
                if (LayerMask.Contains(hit.collider.gameObject.layer)) // if this layer is included in the mask
                {
                    DamageObject.SetActive(true);
                    DamageObject.transform.position = hit.point;
                }
                else
                {
                    DamageObject.SetActive(false);
                }
            }
            else
            {
                DamageObject.SetActive(false);
            }
        }

        /// <summary>
        /// When the lightning is idle, it's inactive, non damaging and non colliding
        /// </summary>
        public override void IdleAction()
        {
            base.IdleAction();
            DamageObject.SetActive(false);
            BackgroundSparks.SetActive(false);
            LightningBoltObject.GetComponent<LightningBoltPrefabScript>().TurnOff();
        }

        /// <summary>
        /// When preparing, the lightning is inactive
        /// </summary>
        public override void PreparingAction()
        {
            base.PreparingAction();
            DamageObject.SetActive(false);
            BackgroundSparks.SetActive(false);
        }

        /// <summary>
        /// When active, the lightning is actived, damaging and colliding
        /// </summary>
        public override void ActiveAction()
        {
            base.ActiveAction();

            if (DamageObject)
            {
                DamageObject.SetActive(true);
            }
            if (LightningBoltObject)
            {
                // The angle is reset only when a bolt object is set; without one it keeps its last
                // value.
                _angle = StartingAngle;

                LightningBoltObject.GetComponent<LightningBoltPrefabScript>().TurnOn();
                BackgroundSparks.SetActive(true);
            }
        }

        /// <summary>
        /// When after activation, the lightning continues being idle until inactivation
        /// </summary>
        public override void AfterActivationAction()
        {
            base.AfterActivationAction();
            DamageObject.SetActive(false);
            BackgroundSparks.SetActive(false);
            LightningBoltObject.GetComponent<LightningBoltPrefabScript>().TurnOff();
        }

        protected override void OnEnable()
        {
            if ((LightningBoltObject != null) && LightningBoltObject.GetComponent<LightningBoltPrefabScript>())
            {
                // Refreshes the bolt's camera before the base enable logic runs.
                LightningBoltObject.GetComponent<LightningBoltPrefabScript>().ForceUpdateCamera();
            }
            base.OnEnable();
        }
    }

}
