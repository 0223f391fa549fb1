/*
 * Drives a laser hazard whose damaging box collider runs from a start point toward an end point,
 * cut short where the beam meets something in LayerMask. Start and OnValidate lay the beam out
 * from Length. The state callbacks inherited from HazardBasic switch the damage object and the
 * optional sabre visual on and off. Each physics step while Active re-measures the beam with two
 * parallel line casts and resizes the collider to the nearest obstacle. TurnOn and TurnOff let a
 * script drive the hazard by setting the state and granting or withdrawing script activation.
 */
using UnityEngine;
using DigitalRuby.ThunderAndLightning;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
    public class HazardLaser : HazardBasic
    {
        [Space(10)]
        /// Laser objects
        [Header("Laser Objects")]
        public GameObject DamageObject;
        public GameObject LaserSabreObject;
        public GameObject StartObject;
        public GameObject EndObject;
        public float Length = 1;
        public LayerMask LayerMask;
        public bool IsHorizontal = true;
        /// <summary>
        /// World size of one tile; converts Length between tile counts and world units for the
        /// sabre visual.
        /// </summary>
        const float _tileWidth = 0.32f;

        /// <summary>
        /// Cached in Awake and resized by SetSize and ActiveAction while the laser runs.
        /// </summary>
        protected BoxCollider2D _damageCollider;

        /// <summary>
        /// On Awake, we process our syncing
        /// </summary>
        public override void Awake()
        {
            base.Awake();

            // DamageObject must carry a BoxCollider2D; all later resizing goes through this cached
            // reference.
            _damageCollider = DamageObject.GetComponent<BoxCollider2D>();
        }

        /// <summary>
        /// On Start, we initialize our laser
        /// </summary>
        public override void Start()
        {
            base.Start();
            SetSizes();
        }

        protected void OnValidate()
        {
            // Re-running the layout on every inspector edit keeps the editor preview in step with
            // Length and IsHorizontal.
            SetSizes();
        }

        /// <summary>
        /// Lays out the beam at its full Length: moves the sabre destination, sizes the damage
        /// collider, places EndObject and rotates this object to match IsHorizontal.
        /// </summary>
        protected void SetSizes()
        {
            Vector3 vectorScale;
            Vector3 vectorOffset;
            Quaternion rotation;

            // The sabre is optional; its destination sits Length tiles along local x from its
            // source, so Length 3 moves it 0.96 units.
            if (LaserSabreObject && LaserSabreObject.GetComponent<HazardLaserSabre>())
            {
                Vector2 pos = LaserSabreObject.GetComponent<HazardLaserSabre>().Source.transform.localPosition;
                pos.x += Length * _tileWidth;
                LaserSabreObject.GetComponent<HazardLaserSabre>().Destination.transform.localPosition = pos;
            }
            
            BoxCollider2D col = DamageObject.GetComponent<BoxCollider2D>();
            {
                vectorScale = col.size;
                vectorOffset = col.offset;

                // The collider spans Length units from the pivot: Length 3 gives a 3 by 0.16 box
                // with offset 1.5, so its near edge sits on the pivot.
                vectorScale = new Vector3(Length, 0.16f, 0);
                vectorOffset = new Vector3(Length/2, 0, 0);

                col.size = vectorScale;
                col.offset = vectorOffset;

                // EndObject marks the far end that CheckCollision uses as its line cast target.
                EndObject.transform.localPosition = new Vector3(Length, 0, 0);

                rotation = gameObject.transform.localRotation;
                // Vertical lasers are turned -90 degrees about z, so local +x points down the
                // screen.
                if(IsHorizontal)
                {
                    rotation = Quaternion.identity;
                }
                else
                {
                    rotation = Quaternion.Euler(0.0f, 0.0f, -90.0f);
                }

                gameObject.transform.localRotation = rotation;
            }
        }

        /// <summary>
        /// On Physics update, we cast our laser beam
        /// </summary>
        public override void FixedUpdate()
        {
            // Nothing is measured or updated while time is frozen; the manager may be absent,
            // hence the null check.
            if ((BGLevelManager.Instance != null) && BGLevelManager.Instance.IsTimeFreezeActivated)
            {
                return;
            }

            // When IsScriptActivated is set and _wasScriptActivated is not, the whole step is
            // skipped, so neither the base logic nor the collision check runs.
            if (IsScriptActivated && !_wasScriptActivated)
            {
                return;
            }

            base.FixedUpdate();

            /// laser becomes active
            if (HazardState.CurrentState == HazardStates.Active)
            {
                // Only the active beam is re-measured; in the other states the damage object is
                // switched off.
                CheckCollision();
            }
        }

        protected void CheckCollision()
        {
            var targetStart = StartObject.transform.position;
            var targetEnd = EndObject.transform.position;

            if (IsHorizontal)
            {
                // The first ray runs 0.03 below the world-space start and end points for a
                // horizontal beam, or 0.03 to the left for a vertical one.
                targetStart.y -= 0.03f;
                targetEnd.y -= 0.03f;
            }
            else
            {
                targetStart.x -= 0.03f;
                targetEnd.x -= 0.03f;
            }

            /// check collision between laser start and end objects
            RaycastHit2D hit = Physics2D.Linecast(targetStart, targetEnd, LayerMask);
            Debug.DrawLine(targetStart, targetEnd, Colors.Blue);

            if (IsHorizontal)
            {
                // Shifting by 0.06 moves the second ray to 0.03 on the opposite side of the axis.
                targetStart.y += 0.06f;
                targetEnd.y += 0.06f;
            }
            else
            {
                targetStart.x += 0.06f;
                targetEnd.x += 0.06f;
            }

            RaycastHit2D hit2 = Physics2D.Linecast(targetStart, targetEnd, LayerMask);
            Debug.DrawLine(targetStart, targetEnd, Colors.Yellow);

            // The lower or left ray wins when both hit; with no hit at all the collider is sized
            // to the full distance to EndObject.
            if (hit && LayerMask.Contains(hit.collider.gameObject.layer))
            {
                SetSize(hit.point);
            }
            else if (hit2 && LayerMask.Contains(hit2.collider.gameObject.layer))
            {
                SetSize(hit2.point);
            }
            else
            {
                SetSize(EndObject.transform.position);
            }
        }

        /// <summary>
        /// Turns a world point into a beam length measured along world x for horizontal lasers and
        /// along world y otherwise; a start at x 1.0 and a hit at x 1.6 give a 0.6 by 0.12 box with
        /// offset 0.3.
        /// </summary>
        private void SetSize(Vector2 point)
        {
            var length = Mathf.Abs(StartObject.transform.position.y - point.y);

            if (IsHorizontal)
            {
                length = Mathf.Abs(StartObject.transform.position.x - point.x);
            }

            Vector3 vectorScale;
            Vector3 vectorOffset;

            vectorScale = _damageCollider.size;
            vectorOffset = _damageCollider.offset;

            vectorScale = new Vector3(length, 0.12f, 0);
            vectorOffset = new Vector3(length / 2, 0, 0);

            _damageCollider.size = vectorScale;
            _damageCollider.offset = vectorOffset;
        }

        /// <summary>
        /// When the laser is idle, it's inactive, non damaging and non colliding
        /// </summary>
        public override void IdleAction()
        {
            base.IdleAction();
            DamageObject.SetActive(false);
            if (LaserSabreObject)
            {
                LaserSabreObject.GetComponent<HazardLaserSabre>().TurnOff();
            }
        }

        /// <summary>
        /// When preparing, the laser is inactive
        /// </summary>
        public override void PreparingAction()
        {
            base.PreparingAction();
            DamageObject.SetActive(false);
        }

        /// <summary>
        /// When active, the laser is actived, damaging and colliding
        /// </summary>
        public override void ActiveAction()
        {
            base.ActiveAction();

            if (LaserSabreObject)
            {
                LaserSabreObject.GetComponent<HazardLaserSabre>().TurnOn();
                // The sabre's LaserLength is in tiles, so Length 0.96 gives 3.
                LaserSabreObject.GetComponent<HazardLaserSabre>().LaserLength = Length / _tileWidth;
            }

            // The collider starts almost zero-length and CheckCollision grows it on the following
            // physics steps, so the full span is not damaging before the first measurement.
            var length = 0.010f;

            Vector3 vectorScale;
            Vector3 vectorOffset;

            vectorScale = _damageCollider.size;
            vectorOffset = _damageCollider.offset;

            vectorScale = new Vector3(length, 0.12f, 0);
            vectorOffset = new Vector3(length / 2, 0, 0);

            _damageCollider.size = vectorScale;
            _damageCollider.offset = vectorOffset;

            DamageObject.SetActive(true);
        }

        /// <summary>
        /// When after activation, the laser continues being idle until inactivation
        /// </summary>
        public override void AfterActivationAction()
        {
            base.AfterActivationAction();
            DamageObject.SetActive(false);
            if (LaserSabreObject)
            {
                LaserSabreObject.GetComponent<HazardLaserSabre>().TurnOff();
            }
        }

        /// <summary>
        /// Script entry point: enters the active state, then grants script activation through the
        /// base class.
        /// </summary>
        public void TurnOn()
        {
            SetActive();
            AuthorizeScriptActivation();
        }

        /// <summary>
        /// Script exit point: returns to idle, turns the sabre off and withdraws script activation.
        /// </summary>
        public void TurnOff()
        {
            SetIdle();
            if (LaserSabreObject)
            {
                LaserSabreObject.GetComponent<HazardLaserSabre>().TurnOff();
            }
            ForbidScriptActivation();
        }

        public override void Reset()
        {
            // The damage object is switched off before the base reset runs.
            DamageObject.SetActive(false);
            base.Reset();
        }
    }
}
