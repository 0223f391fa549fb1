/*
 * Trigger zone that pushes BGCorgiController bodies with a wind force while they stay inside it,
 * either horizontally or vertically. The push can be weakened with distance from the source.
 * Opted-in objects are tracked in CollidingObjects whether or not the wind is active. BGCharacters
 * are flagged as in wind and linked to the zone so they can use wind animations.
 * SetSizeToParticleComponent fits the particle emission, shape, lifetime, velocity and spawner
 * sprite to the sizes given by a ColliderSize component. It runs from Start, OnEnable and
 * OnValidate. TurnOn and TurnOff switch IsActive and the particles, and while time freeze is on no
 * force is applied.
 */
using UnityEngine;
using System.Collections.Generic;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
	public class Wind : MonoBehaviour
	{
        public bool HasSpawnerGraphics = false;
        public bool IsWhiteTemple = false;
        public bool IsDesertSpawner = false;
        public bool IsIceSpawner = false;
        public bool IsFromTop = false;
        public bool IgnoreParticlesSetInScript = false;

        public GameObject SpawnerGraphics;

        public Sprite SpawnerRightSprite;
        public Sprite SpawnerLeftSprite;
        public Sprite SpawnerBottomSprite;

        public Sprite SpawnerWhiteRightSprite;
        public Sprite SpawnerWhiteLeftSprite;
        public Sprite SpawnerWhiteBottomSprite;

        public Sprite SpawnerBottomDesertSprite;
        public Sprite SpawnerBottomIceSprite;

        public bool IsActive = true;

        /// <summary>
        /// Base strength of the push before the depth and per-controller multipliers.
        /// </summary>
        [Range(0.01f, 4.5f)]
        public float Force = 1.0f;
        public bool UseForceDepthMultiplier = true;
		public bool IsHorizontal = true; 
		public bool IsFromRight = true;
		public float MinVelocityForInWindAnimation = 0.1f;
        
        [Space(10)]
        [Header("Particles")]
        public GameObject ParticleComponent;
		/// <summary>
		/// Particles per second per unit of zone height when horizontal, or per unit of width when
		/// vertical.
		/// </summary>
		public float RatePerUnit = 17f;
		public float LifeTimePerUnity = 0.5f;
		public Vector3 VelocityPerUnitStart = new Vector3(-1.25f, -0.25f, 0f);
		public Vector3 VelocityPerUnitEnd = new Vector3(-0.85f, 0.25f, 0f);
        [Tooltip("set a value bigger than 1 to extend the particles lifetime or lower to reduce it. Only use it when the particles are not reaching the desired position, otherwise leave at 1")]
		public float LifeTimeAdjustmentRatio = 1f;

		[Space(10)]
		[Header("Sounds")]
		public string TurnOnSFX;
		[ReadOnly]
		public List<GameObject> CollidingObjects;

		[Space(10)]
		[SerializeField]
		protected BoxCollider2D _collider;
		
		/// <summary>
		/// World-space extent of the collider along the blowing axis; it is the divisor of the
		/// depth multiplier, so a zero-size collider breaks the force calculation.
		/// </summary>
		protected float _colliderLength;
		
		#region Generic methods
		// Initialization ------------------------------------------------
		private void Start()
		{
			// A collider assigned in the inspector takes precedence over the one on this object.
			if (_collider == null)
			{
				_collider = GetComponent<BoxCollider2D>();
			}
			if (IsHorizontal)
            {
				_colliderLength = _collider.bounds.max.x - _collider.bounds.min.x;
			}
			else
			{
				_colliderLength = _collider.bounds.max.y - _collider.bounds.min.y;
			}
			// Also recomputes _colliderLength when particles are sized, which overwrites the value
			// computed just above.
			SetSizeToParticleComponent();
			// Discards any entries left in the serialized list so tracking starts empty.
			CollidingObjects.Clear();
		}

		private void OnTriggerEnter2D(Collider2D collider)
		{ 
			BGCorgiController controller = collider.GetComponent<BGCorgiController>();
            // Only controllers that opt in with IsAffectedByWind are tracked or pushed.
            if ((controller == null) || (controller.IsAffectedByWind == false))
			{
				return;
            }

            // The Contains check avoids duplicates, since OnTriggerStay2D adds objects too.
            if (CollidingObjects.Contains(collider.gameObject) == false)
			{
				CollidingObjects.Add(collider.gameObject);
			}
			
			// Registration happens before this check, so an inactive zone still knows who is
			// inside.
			if (IsActive == false)
			{
				return;
			}
            
            if (Singleton<BGLevelManager>.Instance.IsTimeFreezeActivated == true)
            {
                return;
            }

            BGCharacter character = collider.gameObject.GetComponent<BGCharacter>();
			if (character)
			{
				character.IsInWind = true;
				// Horizontal zones also turn on the in-wind animation right away; OnTriggerStay2D
				// later switches it by force strength.
				character.SetAnimatorInWindId(0);

				// We make the character use the in wind animation
				if (IsHorizontal)
				{
                    character.HorizontalWind = this;
					character.UseInWindAnimation = true;
				}
                else
                {
                    character.VerticalWind = this;
                }
			}
		}

        /// <summary>
        /// Objects are removed before the IsActive check; when the zone is inactive, character
        /// flags are left as they are.
        /// </summary>
        private void OnTriggerExit2D(Collider2D collider)
        {
            BGCorgiController controller = collider.GetComponent<BGCorgiController>();
            if ((controller == null) || (controller.IsAffectedByWind == false))
            {
                return;
            }

            if (CollidingObjects.Contains(collider.gameObject) == true)
			{
				CollidingObjects.Remove(collider.gameObject);
			}
			
			if (IsActive == false)
			{
				return;
			}
			
			BGCharacter character = collider.gameObject.GetComponent<BGCharacter>();
			if (character)
			{
				character.IsInWind = false;

                if (IsHorizontal)
                {
                    character.HorizontalWind = null;
                }
                else
                {
                    character.VerticalWind = null;
                }
            }
        }

        void OnTriggerStay2D(Collider2D collider)
		{
            BGCorgiController controller = collider.GetComponent<BGCorgiController>();
            if ((controller == null) || (controller.IsAffectedByWind == false))
            {
                return;
            }

            if (CollidingObjects.Contains(collider.gameObject) == false)
			{
				CollidingObjects.Add(collider.gameObject);
			}

            // Unlike OnTriggerEnter2D, time freeze is checked before IsActive here; either one
            // stops the push for this frame.
            if (Singleton<BGLevelManager>.Instance.IsTimeFreezeActivated == true)
            {
                return;
            }

            if (IsActive == false)
			{
				return;
			}

            float direction = 1.0f;

            if (IsFromRight == false)
            {
                direction = -1.0f;
            }

			BGCharacter character = collider.gameObject.GetComponent<BGCharacter>();
			if (character)
			{
				character.IsInWind = true;
            }

            // The zone's z rotation turns the push axis; with no rotation this is (1, 0).
            Vector2 realThrustVector = MMMaths.RotateVector2(Vector2.right, gameObject.transform.localRotation.eulerAngles.z);
            Vector2 thrustForce;

			if (IsHorizontal)
			{
                float forceMultiplier = direction;

                // we change it depending on distance to source to simulate air pressure thinning with distance
                if (UseForceDepthMultiplier)
                {
                    if (IsFromRight)
                    {
                        // The multiplier is 1 minus the distance from the right edge over the
                        // length: 1 at the right edge and 0 at the left. With length 4 and the
                        // character 1 unit from the right edge, it is 0.75. The negative Force
                        // then pushes left.
                        forceMultiplier = direction * 1.0f - ((_collider.bounds.max.x - collider.transform.position.x) / _colliderLength);
                    }
                    else
                    {
                        // The multiplier runs from 0 at the right edge to -1 at the left. With
                        // length 4 and the character 1 unit from the left edge, it is -0.75, so
                        // the thrust turns positive and pushes right. This is strongest near the
                        // left source.
                        forceMultiplier = (collider.transform.position.x - _collider.bounds.max.x) / _colliderLength;
                    }
                }

                // The leading minus turns a positive multiplier into a push against
                // realThrustVector. Without the depth multiplier, the direction alone (plus or
                // minus 1) sets the sign.
                thrustForce = new Vector2(-Force * forceMultiplier * controller.WindForceMultiplier * realThrustVector.x, -Force * forceMultiplier * controller.WindForceMultiplier * realThrustVector.y);
                controller.AddForce(thrustForce);

                if (character)
                {
                    character.HorizontalWind = this;

                    // Use the correct Wind animation depending on speed
                    if (Mathf.Abs(thrustForce.x) > MinVelocityForInWindAnimation && IsHorizontal)
                    {
                        character.UseInWindAnimation = true;                        
                    }
                    else
                    {
                        character.UseInWindAnimation = false;
                    }
                }
            }
            else
            {
                if (character)
                {
                    character.VerticalWind = this;
                }

                if (IsFromTop)
                {
                    direction = -1.0f;
                }
                else
                {

                    direction = 1.0f;
                }

                // The multiplier runs from 0 at the top edge to 1 at the bottom edge. With length
                // 3 and the character 1 unit below the top, it is about 0.33.
                float forceMultiplier = (_collider.bounds.max.y - collider.transform.position.y) / _colliderLength;

                realThrustVector = MMMaths.RotateVector2(Vector2.down, gameObject.transform.localRotation.eulerAngles.z);
                if (UseForceDepthMultiplier == false)
                {
                    forceMultiplier = 1.0f;
                }
                // realThrustVector here is down rotated by the zone, so with no rotation thrust.y
                // equals Force times direction times the multiplier. Zones not from the top push
                // up, zones from the top push down, and the x part ignores direction.
                thrustForce = new Vector2(-Force * forceMultiplier * controller.WindForceMultiplier * realThrustVector.x, -Force * direction * forceMultiplier * controller.WindForceMultiplier * realThrustVector.y);
                controller.AddForce(thrustForce);
            }
		}

		/// <summary>
		/// Sets the size according to the requested height.
		/// </summary>
		public void SetSizeToParticleComponent()
		{
            // Lets a zone keep its particle system exactly as authored.
            if (IgnoreParticlesSetInScript == true)
            {
                return;
            }

			if (ParticleComponent != null)
			{
				// OnValidate can run before Start, so the collider may not be cached yet.
				if (_collider == null)
				{
					_collider = GetComponent<BoxCollider2D>();
				}
				ParticleSystem.ShapeModule shape = ParticleComponent.GetComponent<ParticleSystem>().shape;
				ParticleSystem.MainModule main = ParticleComponent.GetComponent<ParticleSystem>().main;
				ParticleSystem.VelocityOverLifetimeModule velocity = ParticleComponent.GetComponent<ParticleSystem>().velocityOverLifetime;
				ParticleSystem.EmissionModule emission = ParticleComponent.GetComponent<ParticleSystem>().emission;

				// Width and Height come from a ColliderSize component, which must be present when
				// particles are set.
				ColliderSize thisColliderSize = gameObject.GetComponent<ColliderSize>();
				if (IsHorizontal)
				{
					// we set the rate in particles per second
					emission.rateOverTime = thisColliderSize.Height * RatePerUnit;

					// we resize the shape
					_colliderLength = _collider.bounds.max.x - _collider.bounds.min.x;
					// The emitter is a thin vertical strip spanning the full height, placed just
					// inside the source edge.
					shape.scale = new Vector3(0.1f, thisColliderSize.Height, 0f);
					if (IsFromRight)
					{
						shape.position = new Vector3(thisColliderSize.Width - 0.05f, -(thisColliderSize.Height * 0.5f), 0f);
					}
					else
					{
						shape.position = new Vector3(0.05f, -(thisColliderSize.Height * 0.5f), 0f);
					}

					// Example: width 3, LifeTimePerUnity 0.5 and ratio 1 give 3 / 0.5 + 1.1 = 7.1,
					// clamped to 5. Width 0.5 gives 2.1.
					main.startLifetimeMultiplier = Mathf.Clamp((thisColliderSize.Width / LifeTimePerUnity) * LifeTimeAdjustmentRatio + 1.1f, 0.7f, 5f);
					float direction = 1f;
					if (!IsFromRight)
					{
						direction = -1f;
					}

					// Example: width 3 from the right gives a start of 3 × -1.25 = -3.75 and an
					// end of 3 × 0.3 × -0.85 = -0.765, both leftward. From the left, both signs
					// flip.
					velocity.x = new ParticleSystem.MinMaxCurve((thisColliderSize.Width * VelocityPerUnitStart.x) * direction, (thisColliderSize.Width * 0.3f * VelocityPerUnitEnd.x) * direction);
					velocity.y = new ParticleSystem.MinMaxCurve(VelocityPerUnitStart.y, VelocityPerUnitEnd.y);
					velocity.z = new ParticleSystem.MinMaxCurve(thisColliderSize.Width * VelocityPerUnitStart.z, thisColliderSize.Width * 0.3f * VelocityPerUnitEnd.z);

                    if (HasSpawnerGraphics)
                    {
                        SpawnerGraphics.SetActive(true);

                        Vector3 newPos = Vector3.zero;

                        // A wind from the right puts the spawner at the right end and shows the
                        // left-facing sprite; otherwise it stays at the origin and faces right.
                        if (IsFromRight)
                        {
                            newPos.x = _colliderLength;

                            if (IsWhiteTemple)
                            {
                                SpawnerGraphics.GetComponent<SpriteRenderer>().sprite = SpawnerWhiteLeftSprite;
                            }
                            else
                            {
                                SpawnerGraphics.GetComponent<SpriteRenderer>().sprite = SpawnerLeftSprite;
                            }
                        }
                        else
                        {
                            if (IsWhiteTemple)
                            {
                                SpawnerGraphics.GetComponent<SpriteRenderer>().sprite = SpawnerWhiteRightSprite;
                            }
                            else
                            {
                                SpawnerGraphics.GetComponent<SpriteRenderer>().sprite = SpawnerRightSprite;
                            }
                        }

                        SpawnerGraphics.transform.localPosition = newPos;
                        // The spawner is one 0.32-wide tile stretched to the zone height.
                        SpawnerGraphics.GetComponent<SpriteRenderer>().size = new Vector2(0.320f, thisColliderSize.Height);
                    }
                    else
                    {
                        SpawnerGraphics.SetActive(false);
                    }
                }
				else
				{
					emission.rateOverTime = thisColliderSize.Width * RatePerUnit;
                    _colliderLength = _collider.bounds.max.y - _collider.bounds.min.y;
                    // Vertical zones emit from a flat strip along the full width at the bottom
                    // edge.
                    shape.scale = new Vector3(thisColliderSize.Width, 0.01f, 0f);
					shape.position = new Vector3(thisColliderSize.Width * 0.5f, -thisColliderSize.Height, 0f);
					main.startLifetimeMultiplier = Mathf.Clamp((thisColliderSize.Height / LifeTimePerUnity) * LifeTimeAdjustmentRatio + 1.1f, 0.7f, 5f);

					velocity.x = new ParticleSystem.MinMaxCurve(VelocityPerUnitStart.y, VelocityPerUnitEnd.y);
					// The axes are swapped: the x velocity uses the y parts of the per-unit
					// vectors, and the y velocity uses the negated x parts scaled by height.
					// Example: height 2 with start x -1.25 gives 2.5, inside the 0.9 to 10 clamp,
					// so particles rise.
					velocity.y = new ParticleSystem.MinMaxCurve(Mathf.Clamp(thisColliderSize.Height * -1f * VelocityPerUnitStart.x, 0.9f, 10f), Mathf.Clamp(thisColliderSize.Height * -1f * VelocityPerUnitEnd.x, 1f, 10f));
					velocity.z = new ParticleSystem.MinMaxCurve(thisColliderSize.Height * VelocityPerUnitStart.z, thisColliderSize.Height * VelocityPerUnitEnd.z);

					if (HasSpawnerGraphics)
					{
						SpawnerGraphics.SetActive(true);
						Vector3 newPos = Vector3.zero;
						// The spawner sits one 0.32 tile below the bottom of the zone.
						newPos.y = -thisColliderSize.Height - 0.32f;

						// Sprite priority is desert, then ice, then white temple, then the
						// default.
						if (IsDesertSpawner)
						{
							SpawnerGraphics.GetComponent<SpriteRenderer>().sprite = SpawnerBottomDesertSprite;
						}
						else if (IsIceSpawner)
						{
							SpawnerGraphics.GetComponent<SpriteRenderer>().sprite = SpawnerBottomIceSprite;
						}
						else if (IsWhiteTemple)
						{
							SpawnerGraphics.GetComponent<SpriteRenderer>().sprite = SpawnerWhiteBottomSprite;
						}
						else
						{
							SpawnerGraphics.GetComponent<SpriteRenderer>().sprite = SpawnerBottomSprite;
						}

						SpawnerGraphics.transform.localPosition = newPos;
						SpawnerGraphics.GetComponent<SpriteRenderer>().size = new Vector2(thisColliderSize.Width, 0.320f);
					}
					else
					{
						SpawnerGraphics.SetActive(false);
					}
				}
			}
		}
        #endregion
        
        #region Turning the wind on and off

        public void TurnOn()
		{
			IsActive = true;
			if (ParticleComponent != null)
			{
                ParticleComponent.GetComponent<ParticleSystem>().Play(true);
			}
            // Refreshing is delayed 0.05 seconds after particles and IsActive are switched on.
            Invoke("RefreshCollidingObjects", 0.05f);
			if (PersistentSingleton<SoundManager>.Instance != null && TurnOnSFX != "")
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(TurnOnSFX, gameObject);
			}
		}

        void RefreshCollidingObjects()
        {
            foreach (GameObject obj in CollidingObjects)
            {
                BGCorgiController controller = obj.GetComponent<BGCorgiController>();
                // Only controllers that set UsePhysicsUpdateHackWhenAffectedByWind are touched.
                // Each call negates the z scale, so repeated refreshes alternate its sign.
                if ((controller != null) && (controller.IsAffectedByWind) && (controller.UsePhysicsUpdateHackWhenAffectedByWind))
                {
                    Transform trans = controller.transform;
                    Vector3 scale = trans.localScale;
                    scale.z = scale.z * -1f;
                    trans.localScale = scale;
                }
            }
        }

        public void TurnOff()
		{
			IsActive = false;
			if (ParticleComponent != null)
			{
                ParticleComponent.GetComponent<ParticleSystem>().Stop();
			}
            // Only the first player's IsInWind is cleared, and HorizontalWind or VerticalWind
            // links are left in place; a LevelManager with a first player must exist.
            BGCharacter character = Singleton<LevelManager>.Instance.Players[0].gameObject.GetComponent<BGCharacter>();
            if (character)
            {
                character.IsInWind = false;
            }
        }
        #endregion


        #region Editor methods
        /// <summary>
        /// When the component is changed in the editor
        /// </summary>
        protected void OnValidate()
		{
			// Refits particles and the spawner in the editor whenever a field changes.
			SetSizeToParticleComponent();
		}
		#endregion

		#region Enable/Disable
		/// <summary>
		/// Runs before Start on the first enable, so TurnOn or TurnOff replays particles and sound,
		/// and particles are sized before Start caches the collider.
		/// </summary>
		public void OnEnable()
		{
			if (IsActive)
			{
				TurnOn();
			}
			else
			{
				TurnOff();
			}
			SetSizeToParticleComponent();
		}

		
		#endregion
	}
}
