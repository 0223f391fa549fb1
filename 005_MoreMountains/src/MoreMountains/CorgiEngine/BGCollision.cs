/*
 * Detects trigger contacts between hitboxes and turns them into damage, kickback, squash,
 * paralysis and event requests that are queued on BGCollisionManager. In Start, each BGCollision
 * resolves a main object: itself, or the first of its parent and grandparent that carries
 * BGHealth. Trigger enter, and trigger stay when DoIgnoreOnStayEvent is false, pass a layer filter
 * and reach OnCollide. OnCollide resolves the other side's main object the same way, raises
 * BanishedShadowEvent for enemy characters on either side, and calls ProcessCollisionParameters.
 * That method can queue an entry for the other object, a mirrored entry for this object, a
 * self-damage entry, and a damage-on-any-collider entry. Each entry is built by matching the
 * giver's Give settings against the receiver's Take settings for the current hit type.
 */
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// One block of settings per hit type. The Take fields are read when this object receives a hit
    /// and the Give fields when it deals one. A giver's Force flags override the receiver's Take
    /// flag unless the receiver sets the matching Ignore flag.
    /// </summary>
    [System.Serializable]
    public class HitParameters
    {
        [Space(10)]
        [Header("Take parameters")]
        public bool TakeDamage;
        public bool IgnoreForcedTakeDamage;
        public bool TakeKickback;
        public bool IgnoreForcedTakeKickback;
        public bool DoSquash;

        [Space(10)]
        [Header("Event for specific Hit Type")]
        public UnityEngine.Events.UnityEvent[] EventOnHit;

        [Space(10)]
        [Header("Give parameters")]
        public int GiveDamage;
        public DamageTypes DamageType;
        public bool ForceGiveDamage;
        public KickbackStyles GiveKickback;
        public GameObject KickabackEffect;
        public bool ForceGiveKickback;
        public bool MakeParalyzed;
        public float MakeParalyzedTime;
        /// <summary>
        /// Checked on the receiving side for every hit type, not only roll. Paralysis passes only
        /// when the giver's MakeParalyzed is also set.
        /// </summary>
        public bool TakeParalyzedFromRoll = true;
        public string KickbackSfxName = "yui_stun_enemy";
    }

    /// <summary>
    /// One queued effect. MainObject is the receiver, and Instigator and InstigatorMainObject
    /// describe the source side of the contact.
    /// </summary>
    public class CollisionParameters
    {
        public GameObject MainObject;
        public GameObject Instigator;
        public GameObject InstigatorMainObject;
        public HitType HitType;
        public int GetDamage;
        public DamageTypes DamageType;
        public KickbackStyles GetKickback;
        public GameObject KickbackEffect;
        public UnityEngine.Events.UnityEvent[] EventOnHit;
        public bool MakeParalyzed;
        public float MakeParalyzedTime;
        public bool MakeSquash;
        public string KickbackSfxName = "yui_stun_enemy";

        /// <summary>
        /// Stays zero unless an entry passes the effect check, at which point it becomes left or
        /// right depending on where the source stands relative to the receiver.
        /// </summary>
        public Vector2 GetKickbackDirection = Vector2.zero;
    }


    /// <summary>
    /// A class that detects collisions between the source it's attached to and targetted layermasks, and then sends the resulting collision parameters to the collision manager
    /// </summary>
    public class BGCollision : MonoBehaviour
    {
        /// The layers this object should interact with
        public LayerMask TargetLayerMask;
        [Header("Layer Mask when Rolling (only for player)")]
        public LayerMask TargetLayerMaskOnRoll;
        [Space(10)]
        [Header("Give Hit Type")]
        public HitType HitType;

        [Space(10)]
        [Header("Parameters On Hit")]
        public HitParameters HitParametersOnHit;

        [Space(10)]
        [Header("Parameters On Stomp")]
        public HitParameters HitParametersOnStomp;

        [Space(10)]
        [Header("Parameters On Roll")]
        public HitParameters HitParametersOnRoll;

        [Space(10)]
        [Header("Parameters On Dash")]
        public HitParameters HitParametersOnDash;

        [Space(10)]
        [Header("Parameters On Megastomp")]
        public HitParameters HitParametersOnMegastomp;

        [Space(10)]
        [Header("Get Damage on collision with layer")]
        [Information("Get damage when collides with any collider (even if it has not bg collision), ie Projectile.", InformationAttribute.InformationType.Info, false)]
        public bool IsDamageOnAnyCollider;
        public LayerMask DamageOnAnyColliderLayerMask;
        public UnityEngine.Events.UnityEvent[] DamageOnAnyColliderEvent;

        /// <summary>
        /// After this object queues damage for the other object, it also queues 1 damage against
        /// its own main object.
        /// </summary>
        [Space(10)]
        [Header("Destroy when Gives Damage")]
        [Information("Destroy when gives damage, ie Projectile.", InformationAttribute.InformationType.Info, false)]
        public bool DoDestroyWhenGivesDamage;

        /// <summary>
        /// Tested against the entry this object just queued for the other object. If the
        /// self-damage entry replaced it, the kickback is NoKickback and nothing is disabled.
        /// </summary>
        public bool DoDisableWhenGetsKickback;
        /// <summary>
        /// With the default true, each contact is processed once on entry rather than every physics
        /// step.
        /// </summary>
        public bool DoIgnoreOnStayEvent = true;

        public bool ShowDebugLogs;

        /// the object currently colliding with this one
        [ReadOnly]
        public GameObject CurrentCollider;

        /// <summary>
        /// Stays null until Start runs, and Colliding ignores contacts until then.
        /// </summary>
        protected GameObject _mainObject;
        protected BGHealth _mainObjectHealth;
        protected BGHealth _instigatorMainObjectHealth;
        protected BGCorgiController _corgiController;
        protected BGCorgiController _colliderCorgiController;
        /// <summary>
        /// The mask actually used for matching. Start sets it to TargetLayerMask, and SetLayerMask
        /// can swap it later.
        /// </summary>
        protected LayerMask _layerMask;

        /// <summary>
        /// On start, we initialize our various components
        /// </summary>
        protected void Start()
        {
            // The search climbs at most two levels. A hitbox whose BGHealth sits on its parent
            // resolves to the parent; with none up to the grandparent, the main object stays this
            // GameObject.
            _mainObject = gameObject;
            _mainObjectHealth = _mainObject.GetComponentNoAlloc<BGHealth>();
            if (_mainObjectHealth == null && _mainObject.transform.parent != null && _mainObject.transform.parent.gameObject.GetComponentNoAlloc<BGHealth>())
            {
                _mainObject = _mainObject.transform.parent.gameObject;
                _mainObjectHealth = _mainObject.GetComponentNoAlloc<BGHealth>();
            }
            if (_mainObjectHealth == null && _mainObject.transform.parent != null && _mainObject.transform.parent.gameObject.transform.parent != null && _mainObject.transform.parent.gameObject.transform.parent.gameObject.GetComponentNoAlloc<BGHealth>())
            {
                _mainObject = _mainObject.transform.parent.gameObject.transform.parent.gameObject;
                _mainObjectHealth = _mainObject.GetComponentNoAlloc<BGHealth>();
            }

            _corgiController = _mainObject.GetComponent<BGCorgiController>();

            SetLayerMask(TargetLayerMask);
        }

        /// <summary>
        /// Called when another object enters the trigger zone
        /// </summary>
        /// <param name="collider">Collider.</param>
        public void OnTriggerEnter2D(Collider2D collider)
        {
            Colliding(collider);
        }

        public void OnTriggerStay2D(Collider2D collider)
        {
            if (!DoIgnoreOnStayEvent) {
                Colliding(collider);
            }
        }

        public void OnTriggerExit2D(Collider2D collider)
        {
            CurrentCollider = null;
        }

        protected void Colliding(Collider2D collider)
        {
            // Contacts are dropped while the component is disabled or before Start has resolved
            // _mainObject. Next, a collider on neither the active mask nor the any-collider mask
            // is ignored.
            if (!this.isActiveAndEnabled || !_mainObject)
            {
                return;
            }

            // if the object we're colliding with is on one of our target layers, we proceed
            if (!collider.gameObject.layer.LayerInLayerMask(_layerMask) && !collider.gameObject.layer.LayerInLayerMask(DamageOnAnyColliderLayerMask))
            {
                return;
            }

            OnCollide(collider);
        }

        protected void OnCollide(Collider2D collider)
        {
            CurrentCollider = collider.gameObject;

            GameObject instigator = collider.gameObject;
            BGHealth instigatorHealth = instigator.GetComponentNoAlloc<BGHealth>();

            // The same two-level climb as in Start, applied to the other collider to find its main
            // object.
            if (instigatorHealth == null && instigator.transform.parent != null && instigator.transform.parent.gameObject.GetComponentNoAlloc<BGHealth>() != null)
            {
                instigator = instigator.transform.parent.gameObject;
                instigatorHealth = instigator.GetComponentNoAlloc<BGHealth>();
            }
            if (instigatorHealth == null && instigator.transform.parent != null && instigator.transform.parent.gameObject.transform.parent != null && instigator.transform.parent.gameObject.transform.parent.gameObject.GetComponentNoAlloc<BGHealth>() != null)
            {
                instigator = instigator.transform.parent.gameObject.transform.parent.gameObject;
            }

            // The first argument is the touched collider's own object and the second is its
            // resolved main object.
            if (collider.gameObject.GetComponentNoAlloc<BGCollision>() != null || IsDamageOnAnyCollider)
            {
                ProcessCollisionParameters(collider.gameObject, instigator);
            }

            // This looks for a BGCharacter on this object, its parent or its grandparent. If the
            // object holding it is tagged Enemy, BanishedShadowEvent fires on every filtered
            // contact, even one that queues no effect.
            BGCharacter _character = gameObject.GetComponent<BGCharacter>();
            GameObject _gameObject = gameObject;

            if (_character == null && _gameObject.transform.parent != null) {
                _gameObject = _gameObject.transform.parent.gameObject;
                _character = _gameObject.GetComponent<BGCharacter>();

                if (_character == null && _gameObject.transform.parent != null) {
                    _character = _gameObject.transform.parent.gameObject.GetComponent<BGCharacter>();
                    _gameObject = _gameObject.transform.parent.gameObject;
                }
            }

            if (_character && _gameObject.CompareTag("Enemy"))
            {
                MMEventManager.TriggerEvent(new BanishedShadowEvent(_character.CharacterTypeID));
            }

            // The same lookup for the other collider, so contact between two enemies raises the
            // event twice.
            _character = collider.GetComponent<BGCharacter>();
            _gameObject = collider.gameObject;

            if (_character == null && _gameObject.transform.parent != null) {
                _gameObject = _gameObject.transform.parent.gameObject;
                _character = _gameObject.GetComponent<BGCharacter>();

                if (_character == null && _gameObject.transform.parent != null) {
                    _character = _gameObject.transform.parent.gameObject.GetComponent<BGCharacter>();
                    _gameObject = _gameObject.transform.parent.gameObject;
                }
            }

            if (_character && _gameObject.CompareTag("Enemy"))
            {
                MMEventManager.TriggerEvent(new BanishedShadowEvent(_character.CharacterTypeID));
            }
        }

        /// <summary>
        /// Case a (other side receives) applies only when the other collider's layer is in the
        /// active mask. Case b (this side receives) also needs the other to have a BGCollision. The
        /// any-collider case is checked separately at the end, so one contact can queue several
        /// entries.
        /// </summary>
        protected void ProcessCollisionParameters(GameObject instigator, GameObject instigatorMainObject)
        {
            if (ShowDebugLogs)
            {
                Debug.Log(Time.time + " - objA: " + instigatorMainObject.name + "/" + instigator.gameObject.name + " collides with objB: " + _mainObject.name + "/" + gameObject.name);
            }

            CollisionParameters cp = new CollisionParameters();
            if (instigator.layer.LayerInLayerMask(_layerMask))
            {
                _instigatorMainObjectHealth = instigatorMainObject.GetComponent<BGHealth>();

                BGCollision bgc = instigator.GetComponentNoAlloc<BGCollision>();
                cp.MainObject = instigatorMainObject;
                cp.Instigator = this.gameObject;
                cp.InstigatorMainObject = _mainObject;
                // When the other main object is the Player and has a BGCollision, its HitType
                // decides which settings block both sides use; otherwise this object's HitType
                // does.
                cp.HitType = (instigatorMainObject.tag == "Player" && bgc != null) ? bgc.HitType : this.HitType;
                VisualStateParameters visual = cp.InstigatorMainObject.GetComponentNoAlloc<VisualStateParameters>();

                // The receiver's settings come from the other object and the giver's from this
                // one. The receiver's block is null when the other has no BGCollision, and the
                // case a rules are then skipped.
                HitParameters hitParameters = GetHitParameters(instigator, cp.HitType);
                HitParameters getHitParameters = GetHitParameters(this.gameObject, cp.HitType);

                if (hitParameters != null)
                {
                    bool isTakeDamageAllowed = true;

                    // For example, a receiver with TakeDamage false still gets the giver's
                    // GiveDamage when the giver sets ForceGiveDamage and the receiver leaves
                    // IgnoreForcedTakeDamage off.
                    if (hitParameters.TakeDamage || (getHitParameters.ForceGiveDamage && !hitParameters.IgnoreForcedTakeDamage))
                    {
                        cp.GetDamage = getHitParameters.GiveDamage;
                        cp.DamageType = getHitParameters.DamageType;
                    }

                    // A source whose main object is infected deals 1 damage and at least default
                    // kickback when no damage is configured. This does not apply when the
                    // receiving collider is tagged EverlightEnergy.
                    if (visual != null && (visual.IsInfected) && (cp.GetDamage == 0 && getHitParameters.GiveDamage == 0) && (!instigator.CompareTag("EverlightEnergy")))
                    {
                        cp.GetDamage = 1;
                        cp.DamageType = getHitParameters.DamageType;
                        
                        if (cp.GetKickback == KickbackStyles.NoKickback)
                        {
                            cp.GetKickback = KickbackStyles.DefaultKickback;
                        }
                    }

                    // An invulnerable receiver blocks non-forced damage of 1 to 49, so 49 is
                    // stopped and 50 passes. Blocking drops the whole entry, kickback and events
                    // included.
                    if (_instigatorMainObjectHealth != null && _instigatorMainObjectHealth.Invulnerable && getHitParameters.GiveDamage < 50 && hitParameters.TakeDamage && getHitParameters.GiveDamage > 0)
                    {
                        isTakeDamageAllowed = false;
                    }

                    // Kickback follows the same take-or-forced rule as damage, and the effect and
                    // sound travel with it.
                    if (hitParameters.TakeKickback || (getHitParameters.ForceGiveKickback && !hitParameters.IgnoreForcedTakeKickback))
                    {
                        cp.GetKickback = getHitParameters.GiveKickback;
                        cp.KickbackEffect = getHitParameters.KickabackEffect;
                        cp.KickbackSfxName = getHitParameters.KickbackSfxName;

                        if ((getHitParameters.MakeParalyzed) && (hitParameters.TakeParalyzedFromRoll))
                        {
                            cp.MakeParalyzed = getHitParameters.MakeParalyzed;
                            cp.MakeParalyzedTime = getHitParameters.MakeParalyzedTime;
                        }
                    }

                    if (hitParameters.DoSquash)
                    {
                        cp.MakeSquash = true;
                    }

                    // Events come from the receiver's block for this hit type.
                    if (hitParameters.EventOnHit.Length > 0)
                    {
                        cp.EventOnHit = hitParameters.EventOnHit;
                    }

                    if (isTakeDamageAllowed)
                    {
                        if (ShowDebugLogs)
                        {
                            string t = (getHitParameters.ForceGiveDamage && !hitParameters.IgnoreForcedTakeDamage) ? "-forced" : "";
                            string t2 = (getHitParameters.ForceGiveKickback && !hitParameters.IgnoreForcedTakeKickback) ? "-forced" : "";
                            string t3 = "";
                            if (cp.EventOnHit != null)
                            {
                                t3 = " event:" + cp.EventOnHit[0].GetPersistentMethodName(0);
                            }

                            string t4 = (cp.MakeParalyzed && cp.MakeParalyzedTime > 0) ? " paralyzed  " + cp.MakeParalyzedTime : "";
                            Debug.Log("   a)" + cp.HitType + "-" + cp.MainObject.name + " gets damage " + cp.GetDamage + " (" + hitParameters.TakeDamage.ToString() + t + ") and gets " + cp.GetKickback + " (" + hitParameters.TakeKickback.ToString() + t2 + ") doSquash = " + cp.MakeSquash.ToString() + "  " + t3 + t4);
                        }
                        // Only entries that carry some effect reach the manager.
                        if (cp.GetDamage > 0 || cp.GetKickback != KickbackStyles.NoKickback || cp.EventOnHit != null || cp.MakeSquash)
                        {
                            if (cp.InstigatorMainObject == null) {
                                Debug.Log("!!!!!!! TOTO TREBA ZISTIT KEDY SA DEJE: " + cp.Instigator + "," + cp.MainObject.name);
                            }

                            // For example, a source at x = 5 and a receiver at x = 3 give dirX =
                            // 2, so the kickback is left, away from the source. A tie at 0 gives
                            // right.
                            float dirX = (cp.InstigatorMainObject.transform.position.x - cp.MainObject.transform.position.x);
                            cp.GetKickbackDirection = dirX > 0 ? Vector2.left : Vector2.right;

                            Singleton<BGCollisionManager>.Instance.AddCollision(cp);

                            if (DoDestroyWhenGivesDamage && cp.GetDamage > 0)
                            {
                                cp = new CollisionParameters();
                                cp.MainObject = _mainObject;
                                cp.Instigator = instigator;
                                cp.InstigatorMainObject = null;
                                cp.HitType = HitType.Hit;
                                cp.GetDamage = 1;
                                cp.DamageType = DamageTypes.Default;
                                cp.GetKickback = KickbackStyles.NoKickback;
                                cp.MakeParalyzed = false;

                                Singleton<BGCollisionManager>.Instance.AddCollision(cp);
                            }

                            if (DoDisableWhenGetsKickback && cp.GetKickback != KickbackStyles.NoKickback)
                            {
                                this.gameObject.SetActive(false);
                                if (this.gameObject.name == "MegastompShield")
                                {
                                    Singleton<LevelManager>.Instance.Players[0].gameObject.GetComponent<BGCharacterMegastomp>().ProcessParalyzeShield = false;
                                }
                            }
                        }
                    }
                }
                // The roles swap: this object receives, its settings are the Take side, and the
                // other BGCollision gives.
                if (bgc != null)
                {
                    cp = new CollisionParameters();
                    cp.MainObject = _mainObject;
                    cp.Instigator = instigator;
                    cp.InstigatorMainObject = instigatorMainObject;
                    // bgc is known non-null here, so only the Player tag is tested.
                    cp.HitType = (instigatorMainObject.tag == "Player") ? bgc.HitType : this.HitType;

                    hitParameters = GetHitParameters(this.gameObject, cp.HitType);
                    getHitParameters = GetHitParameters(cp.Instigator, cp.HitType);
                    visual = cp.InstigatorMainObject.GetComponentNoAlloc<VisualStateParameters>();

                    bool isTakeDamageAllowed = true;
                    if (hitParameters.TakeDamage || (getHitParameters.ForceGiveDamage && !hitParameters.IgnoreForcedTakeDamage))
                    {
                        cp.GetDamage = getHitParameters.GiveDamage;
                        cp.DamageType = getHitParameters.DamageType;
                    }

                    // Infection is read from the other main object, and the EverlightEnergy
                    // exclusion from this collider's tag.
                    if (visual != null && (visual.IsInfected) && (cp.GetDamage == 0 && getHitParameters.GiveDamage == 0) && (!this.gameObject.CompareTag("EverlightEnergy")))
                    {
                        cp.GetDamage = 1;
                        cp.DamageType = getHitParameters.DamageType;

                        if (cp.GetKickback == KickbackStyles.NoKickback)
                        {
                            cp.GetKickback = KickbackStyles.DefaultKickback;
                        }
                    }

                    // The invulnerability check uses this object's own health, which was resolved
                    // in Start.
                    if (_mainObjectHealth != null && _mainObjectHealth.Invulnerable && getHitParameters.GiveDamage < 50 && hitParameters.TakeDamage && getHitParameters.GiveDamage > 0)
                    {
                        isTakeDamageAllowed = false;
                    }

                    if (hitParameters.TakeKickback || (getHitParameters.ForceGiveKickback && !hitParameters.IgnoreForcedTakeKickback))
                    {
                        cp.GetKickback = getHitParameters.GiveKickback;
                        cp.KickbackEffect = getHitParameters.KickabackEffect;
                        cp.KickbackSfxName = getHitParameters.KickbackSfxName;

                        if ((getHitParameters.MakeParalyzed) && (hitParameters.TakeParalyzedFromRoll))
                        {
                            cp.MakeParalyzed = getHitParameters.MakeParalyzed;
                            cp.MakeParalyzedTime = getHitParameters.MakeParalyzedTime;
                        }
                    }

                    if (hitParameters.DoSquash)
                    {
                        cp.MakeSquash = true;
                    }

                    if (hitParameters.EventOnHit.Length > 0)
                    {
                        cp.EventOnHit = hitParameters.EventOnHit;
                    }

                    if (isTakeDamageAllowed)
                    {
                        if (ShowDebugLogs)
                        {
                            string t = (getHitParameters.ForceGiveDamage && !hitParameters.IgnoreForcedTakeDamage) ? "-forced" : "";
                            string t2 = (getHitParameters.ForceGiveKickback && !hitParameters.IgnoreForcedTakeKickback) ? "-forced" : "";
                            string t3 = "";
                            if (cp.EventOnHit != null)
                            {
                                t3 = " event:" + cp.EventOnHit[0].GetPersistentMethodName(0);
                            }
                            string t4 = (cp.MakeParalyzed && cp.MakeParalyzedTime > 0) ? " paralyzed  " + cp.MakeParalyzedTime : "";

                            Debug.Log("   b)" + cp.HitType + "-" + cp.MainObject.name + " gets damage " + cp.GetDamage + " (" + hitParameters.TakeDamage.ToString() + t + ") and gets " + cp.GetKickback + " (" + hitParameters.TakeKickback.ToString() + t2 + ") doSquash = " + cp.MakeSquash.ToString() + "  " + t3 + t4);
                        }

                        if (cp.GetDamage > 0 || cp.GetKickback != KickbackStyles.NoKickback || cp.EventOnHit != null || cp.MakeSquash)
                        {
                            float dirX = (cp.InstigatorMainObject.transform.position.x - cp.MainObject.transform.position.x);
                            cp.GetKickbackDirection = dirX > 0 ? Vector2.left : Vector2.right;

                            Singleton<BGCollisionManager>.Instance.AddCollision(cp);
                        }
                    }
                }
            }

            // Independent of the checks above. A collider in both masks can damage this object
            // twice in one contact.
            if (instigator.layer.LayerInLayerMask(DamageOnAnyColliderLayerMask) && IsDamageOnAnyCollider)
            {
                cp = new CollisionParameters();
                cp.MainObject = _mainObject;
                cp.Instigator = instigator;
                cp.InstigatorMainObject = instigatorMainObject;
                cp.HitType = HitType.Hit;
                cp.GetDamage = 1;
                cp.DamageType = DamageTypes.Default;
                cp.GetKickback = KickbackStyles.NoKickback;
                cp.MakeParalyzed = false;
                cp.MakeSquash = false;
                cp.EventOnHit = DamageOnAnyColliderEvent;

                Singleton<BGCollisionManager>.Instance.AddCollision(cp);
            }

        }

        /// <summary>
        /// A call made before Start is overwritten, because Start resets the mask to
        /// TargetLayerMask.
        /// </summary>
        public void SetLayerMask(LayerMask mask)
        {
            _layerMask = mask;
        }

        /// <summary>
        /// Returns null when the object has no BGCollision. Hit types without a case fall back to
        /// HitParametersOnHit.
        /// </summary>
        private HitParameters GetHitParameters(GameObject go, HitType hitType)
        {
            BGCollision go_bgc = go.GetComponentNoAlloc<BGCollision>();
            if (go_bgc == null) { return null; }

            HitParameters hitParameters = go_bgc.HitParametersOnHit;
            switch (hitType)
            {
                case HitType.Hit:
                    hitParameters = go_bgc.HitParametersOnHit;
                    break;
                case HitType.Roll:
                    hitParameters = go_bgc.HitParametersOnRoll;
                    break;
                case HitType.Dash:
                    hitParameters = go_bgc.HitParametersOnDash;
                    break;
                case HitType.Stomp:
                    hitParameters = go_bgc.HitParametersOnStomp;
                    break;
                case HitType.Megastomp:
                    hitParameters = go_bgc.HitParametersOnMegastomp;
                    break;
            }
            return hitParameters;
        }
    }
}
