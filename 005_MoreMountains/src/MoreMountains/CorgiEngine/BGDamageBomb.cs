/*
 * Damages and knocks back each object with health inside a circle around this object, at the
 * moment the component is enabled. Explode gathers all colliders within Radius and keeps those on
 * TargetLayerMask. It finds a BGHealth on the collider or on its parent, and when the health sits
 * on the parent, the parent becomes the working object. A player whose character is not in the
 * Normal condition is skipped. Other targets are damaged unless a StoppingDamageMask collider lies
 * on the line from the centre, and are then pushed sideways away from the centre. Objects with
 * VisualStateParameters may also have their shadow banished.
 */
using JALVIBEX.ConsoleManagers.Achievements;
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class BGDamageBomb : MonoBehaviour
    {
        public LayerMask TargetLayerMask;
        public LayerMask StoppingDamageMask;
        public SortingLayer sl;

        /// <summary>
        /// Damage for targets that are not players; GiveDamagePlayer is the amount for colliders on
        /// the Player layer.
        /// </summary>
        public int GiveDamage = 1;
        public int GiveDamagePlayer = 1;
        /// <summary>
        /// World-space radius of the overlap circle; it is also the length of the shadow ray and
        /// the radius of the gizmo.
        /// </summary>
        public float Radius = 1.0f;
        public KickbackStyles GiveKickback ;

        /// <summary>
        /// Players closer than this to the centre take damage without the line-of-sight ray being
        /// cast.
        /// </summary>
        private readonly float _playerDistance = 0.16f;
        private int _playerLayerId;


        /// <summary>
        /// Resolves the Player layer index before Explode, which compares each collider's layer
        /// against it. Because the blast runs from OnEnable, it fires again each time the object is
        /// re-enabled.
        /// </summary>
        private void OnEnable()
        {
            _playerLayerId = LayerMask.NameToLayer("Player");

            Explode();
        }

      
        public bool DrawGizmo;
        public void Explode()
        {
           // The centre is captured once and reused for every distance and ray below.
           var pos = transform.position;


           var localTarget = Physics2D.OverlapCircleAll(transform.position, Radius);
            foreach (var target in localTarget)
            {
                if (MMLayers.LayerInLayerMask(target.gameObject.layer, TargetLayerMask))
                {
                    var collider2D1 = target.gameObject;

                    BGHealth health = target.GetComponent<BGHealth>();

                    if (health == null)
                    {
                        // When the collider has no BGHealth, the parent's BGHealth is used and the
                        // parent becomes the object searched for controller, brain and visual
                        // state. If neither has one, health stays null and only the shadow step
                        // below can run.
                        if (target.transform.parent != null)
                        {
                            health = target.transform.parent.GetComponent<BGHealth>();
                            collider2D1 = target.gameObject.transform.parent.gameObject;
                        }                        
                    }

                    int damage = 0;
                    
                    var itIsPlayer = false;
                    
                    // The Player test reads the collider's own layer, not the parent's.
                    if (target.gameObject.layer == _playerLayerId)
                    {
                        itIsPlayer = true;
                    }

                    // Players not in the Normal condition get nothing from this blast, not even
                    // the shadow step.
                    if (itIsPlayer && target.gameObject.GetComponent<BGCharacter>() != null && target.gameObject.GetComponent<BGCharacter>().ConditionState.CurrentState != CharacterStates.CharacterConditions.Normal)
                    {
                        
                    }
                    else
                    {
                        // IgnoreBomb opts a health out of damage, kickback and achievement
                        // progress, but the shadow step below still runs.
                        if (health != null && health.IgnoreBomb == false)
                        {
                            if (collider2D1.gameObject.GetComponent<AIPettableAnimal>() ||
                                collider2D1.name.StartsWith("NPC"))
                            {
                                MonoBehaviourSingletonPersistent<AchievementsManager>.Instance.UpdateAchievementProgress(YesterMorrowAchievements.LIGHT_CANT_HURT_LIGHT, 1);
                            }

                            // Example: a player 0.1 units away is under 0.16, so it takes
                            // GiveDamagePlayer directly; at 0.5 units the ray test below decides.
                            if (itIsPlayer && Vector2.Distance(pos, target.transform.position) < _playerDistance)
                            {
                                damage = GiveDamagePlayer;
                            }
                            else
                            {
                                // Casts from the centre toward the target, stopping at the
                                // target's distance, against StoppingDamageMask only; the yellow
                                // colour is for the debug draw.
                                var hits = MMDebug.RayCast(
                                        pos,
                                        (target.transform.position - transform.position).normalized,
                                        Vector2.Distance(pos, target.transform.position),
                                        StoppingDamageMask,
                                        Color.yellow,
                                        true);

                                // A target that is itself on StoppingDamageMask can be hit by its
                                // own ray, so the blocking test is not applied to it.
                                var isIt = MMLayers.LayerInLayerMask(target.gameObject.layer, StoppingDamageMask);


                                if (hits.transform != null && !isIt)
                                {
                                    // A blocked target is skipped for damage, kickback and the
                                    // shadow step alike.
                                    continue;
                                }
                                
                                if(itIsPlayer)
                                    damage = GiveDamagePlayer;
                                else
                                    damage = GiveDamage;
                            }

                        
                            // Damage is applied only when the health accepts bomb damage. Kickback
                            // below is checked separately, so a health with TakeBombDamage off can
                            // still be pushed.
                            if (damage > 0 &&
                                health.TakeBombDamage == true)
                            {
                                health.Damage(damage,
                                    this.gameObject,
                                    DamageTypes.Default,
                                    false);
                            }

                            if (health.TakeBombKickback == true)
                            {
                                var controller = collider2D1.GetComponentNoAlloc<BGCorgiController>();

                                if (controller)
                                {
                                    // Only the horizontal side is chosen. A health left of the
                                    // centre is pushed left; otherwise it is pushed right,
                                    // including when it is exactly level.
                                    Vector3 kickBackDirection = health.gameObject.transform.position.x < gameObject.transform.position.x ? Vector2.left :
                                                                                                                          Vector2.right;
                                    var doKbick = true;

                                    // A player inside a tunnel is not kicked, though the brain
                                    // step still runs.
                                    if (itIsPlayer) 
                                        doKbick = !controller.State.InATunnel;
                                 
                                    if(doKbick)
                                        BGKickback.DoKickback(controller, health.BombKickback, true, null,"", kickBackDirection);

                                    // AI brains are notified whenever a controller was found,
                                    // whether or not the kick happened.
                                    var brain = collider2D1.gameObject.GetComponent<AIBrain>();
                                    if (brain)
                                    {
                                        brain.SetAfterEverlightCollision();
                                    }
                                }
                            }
                        }
                        
                        var vsp = collider2D1.gameObject.GetComponent<VisualStateParameters>();
                        if (vsp)
                        {
                            // Unlike the damage ray, this one has length Radius, and it must hit a
                            // StoppingDamageMask collider for the shadow to be banished.
                            var hit = Physics2D.Raycast(transform.position, collider2D1.transform.position - transform.position, Radius, StoppingDamageMask);
                            if (hit.transform != null)
                            {
                                vsp.BanishShadow();
                            }
                        }
                        
                    }
                   
                }
            }
        }
        
        /// <summary>
        /// Draws the blast radius in the editor, but only when DrawGizmo is set and the object is
        /// selected.
        /// </summary>
        private void OnDrawGizmosSelected()
        {
            if (DrawGizmo)
            {
                Gizmos.color = Color.red;
                Gizmos.DrawWireSphere(transform.position, Radius);
            }
        }
    }
}
