/*
 * Runs a lightning hazard between StartObject and EndObject whose damaging box collider is trimmed
 * to the first obstacle on the line between them. Orientation comes from a
 * HazardLightningParameters component on the parent, which the collision check reads on every
 * call. Each physics step while Active re-measures the line and resizes the collider. The
 * inherited state callbacks switch the damage object and the optional bolt visual on and off. When
 * IsScriptActivated is set the base update is skipped, and the state then changes through TurnOn
 * and TurnOff.
 */
using UnityEngine;
using DigitalRuby.ThunderAndLightning;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
    public class HazardLightning : HazardBasic
    {
        [Space(10)]
        /// Lightning objects
        [Header("Lightning Objects")]
        public GameObject StartObject;
        public GameObject EndObject;
        public GameObject DamageObject;
        public GameObject LightningBoltObject;
        public LayerMask LayerMask;

        public bool MakeInactiveOnEnd;

        protected LayerMask _layerMask;
        protected BoxCollider2D _damageCollider;

        /// <summary>
        /// On awake, we init our lightning
        /// </summary>
        public override void Awake()
        {
            base.Awake();
            
            _damageCollider = DamageObject.GetComponent<BoxCollider2D>();
        }

        /// <summary>
        /// On Physics update, we check for collisions if needed
        /// </summary>
        public override void FixedUpdate()
        {
            // While time is frozen, neither the collision check nor the base update runs.
            if (BGLevelManager.Instance.IsTimeFreezeActivated)
            {
                return;
            }

            // Measuring happens before the script-activation return, so a script-driven bolt is
            // still trimmed on every step while Active.
            if (HazardState.CurrentState == HazardStates.Active)
            {
                CheckCollision();
            }

            // Script-driven lightning skips the base update entirely; its state then changes only
            // through direct calls such as TurnOn and TurnOff.
            if (IsScriptActivated)
            {
                return;
            }

            base.FixedUpdate();
        }

        /// <summary>
        /// A single line cast from start to end: a hit on a layer in LayerMask shortens the
        /// collider, while a hit outside the mask leaves it at its last size.
        /// </summary>
        protected void CheckCollision()
        {
            //check collision between perimeter start and end objects
            RaycastHit2D hit = Physics2D.Linecast(StartObject.transform.position, EndObject.transform.position, LayerMask);

            if (hit) //if collision is detected, we shorten the damage area to the hit point
            {
                if (LayerMask.Contains(hit.collider.gameObject.layer)) // if this layer is included in the mask
                {
                    SetSize(hit.point);
                }
            }
            else
            {
                Vector3 targetPosition = EndObject.transform.position;

                var parameters = transform.parent.gameObject.GetComponent<HazardLightningParameters>();

                if (parameters.IsHorizontal)
                {
                    targetPosition.x += Mathf.Abs(parameters.LightningOffsetX);
                }

                // With nothing in the way, the collider spans the whole distance to EndObject.
                SetSize(EndObject.transform.position);
            }
        }

        /// <summary>
        /// Length is measured along world x when the parent's parameters mark the bolt horizontal,
        /// otherwise along world y; a start at y 2.0 and a point at y 1.2 give a 0.8 by 0.1 box
        /// with offset 0.4.
        /// </summary>
        private void SetSize(Vector2 point)
        {
            var length = Mathf.Abs(StartObject.transform.position.y - point.y);

            if (transform.parent.gameObject.GetComponent<HazardLightningParameters>().IsHorizontal)
            {
                length = Mathf.Abs(StartObject.transform.position.x - point.x);
            }

            Vector3 vectorScale;
            Vector3 vectorOffset;

            vectorScale = _damageCollider.size;
            vectorOffset = _damageCollider.offset;

            vectorScale = new Vector3(length, 0.1f, 0);
            vectorOffset = new Vector3(vectorScale.x / 2, 0, 0);

            _damageCollider.size = vectorScale;
            _damageCollider.offset = vectorOffset;
        }

        /// <summary>
        /// When the lightning is idle, it's inactive, non damaging and non colliding
        /// </summary>
        public override void SetIdle()
        {
            // Overrides the state setter rather than the idle callback, so the damage object is
            // off before the base state change runs.
            DamageObject.SetActive(false);
            base.SetIdle();
        }

        /// <summary>
        /// When preparing, the lightning is inactive
        /// </summary>
        public override void SetPreparing()
        {
            // Same order as SetIdle: damage off first, then the base state change.
            DamageObject.SetActive(false);
            base.SetPreparing();
        }

        /// <summary>
        /// When active, the lightning is actived, damaging and colliding
        /// </summary>
        public override void ActiveAction()
        {
            base.ActiveAction();
            DamageObject.SetActive(true);
            // The BGCollision component, when present, is re-enabled each time the bolt becomes
            // active.
            if ((DamageObject != null) && DamageObject.GetComponent<BGCollision>())
            {
                DamageObject.GetComponent<BGCollision>().enabled = true;
            }

            if (LightningBoltObject)
            {
                /// lightning using timer
                if (IsUsingTimer)
                {
                    LightningBoltObject.GetComponent<LightningBoltPrefabScript>().TurnOn();
                }
                /// lightning using script activation
                else
                {
                    LightningBoltObject.GetComponent<LightningBoltPrefabScript>().TurnOn();
                }
            }
        }

        /// <summary>
        /// When after activation, the lightning continues being idle until inactivation
        /// </summary>
        public override void AfterActivationAction()
        {
            DamageObject.SetActive(false);
            base.AfterActivationAction();

            // With MakeInactiveOnEnd set, the hazard is moved to the inactivated state once its
            // active phase ends.
            if (MakeInactiveOnEnd)
            {
                SetInactivated();
            }

            if (LightningBoltObject)
            {
                LightningBoltObject.GetComponent<LightningBoltPrefabScript>().TurnOff();
            }
        }

        /// <summary>
        /// Script entry point: sets the active state and turns the bolt visual on directly.
        /// </summary>
        public void TurnOn()
        {
            SetActive();

            if (LightningBoltObject)
            {
                LightningBoltObject.GetComponent<LightningBoltPrefabScript>().TurnOn();
            }
        }

        public void TurnOff()
        {
            // SetIdle also switches the damage object off, so only the bolt visual needs turning
            // off here.
            SetIdle();

            if (LightningBoltObject)
            {
                LightningBoltObject.GetComponent<LightningBoltPrefabScript>().TurnOff();
            }
        }

        public override void Reset()
        {
            // The damage object is switched off before the base reset runs.
            DamageObject.SetActive(false);
            base.Reset();
        }
    }
}
