/*
 * Extends the distance activator for enemies with a state machine, a respawn timer and spawn
 * limits. ActivateObject first asks CheckConditionsToActivate. If that passes, it either clones
 * ObjectToSpawn at this transform or, when IsObjectAlreadyCreated is set, shows the existing
 * object through the base class. SpawnedObjectKilled moves the state machine according to
 * ReactivateType and resets the timer. CorgiEngine events release the WaitUntilPlayerDeath state
 * on player respawn and remove night-only enemies. Deactivation only runs while IsActivated is
 * true.
 */
using System;
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class ActivateOnDistanceMovingEnemy : ActivateOnDistance,
        MMEventListener<CorgiEngineEvent>
    {
        /// <summary>
        /// True means ObjectToSpawn is an existing object that gets shown and hidden; false means a
        /// new copy is instantiated on each activation.
        /// </summary>
        [Header("Object")]
        public bool IsObjectAlreadyCreated = false;

        [Space(10)]
        [Header("Distances")]
        public ReactivateTypes ReactivateType = ReactivateTypes.DistanceAndDeath;

        
        /// <summary>
        /// A night-only enemy skips the respawn-timer and parent checks, needs IsFuture or IsNight
        /// to spawn, and is removed on DespawnNightObjects.
        /// </summary>
        public bool IsNightOnlyEnemy = false;
        
        [Header("Counts")] 
        public float MinTimeToRespawn = 15;

        public bool IsUnlimitedQuantity = true;
        /// <summary>
        /// EnemyCount caps the total number of spawns when IsUnlimitedQuantity is false;
        /// MaxEnemyAlive caps simultaneous clones only in the cloning mode.
        /// </summary>
        public int EnemyCount=1;
        public int MaxEnemyAlive=1;
        
        
        [Space(10)]
        public MMStateMachine<ActivateStates> ActivatorState;
        [ReadOnly]
        public string State;
        
        
        private bool _firstActivation = true;
        private int _enemiesSpawned = 0;
        private int _currentEnemyAlive = 0;

        /// <summary>
        /// Seconds since the last deactivation or kill, advanced every frame by Update.
        /// </summary>
        float _timer = 0;
        public override void Start()
        {
            // Unlike the base Start, the target is always ObjectToSpawn and never the first child.
            _spawnObject = ObjectToSpawn;
            _initialPosition = _spawnObject.transform.localPosition;
            // CheckConditionsToActivate refuses everything until this state machine exists.
            ActivatorState = new MMStateMachine<ActivateStates>(gameObject, false);
            ActivatorState.ChangeState(ActivateStates.Inactive);
            DeactivateObject();
        }

        protected void Update()
        {
            _timer += Time.deltaTime;
        }
        
        public override void DeactivateObject(bool isForced = false)
        {
            // Only runs while activated, so repeated exit calls neither hide again nor reset
            // _timer.
            if (IsActivated)
            {
                base.DeactivateObject(isForced);
                _timer = 0;
            }
        }

        public override void ActivateObject(bool justTriggeredOnEnter = true, bool isForced = false)
        {
            if (CheckConditionsToActivate(justTriggeredOnEnter))
            {
                if (!IsObjectAlreadyCreated)
                {
                    // This path never sets IsActivated, so the number of clones is held down by
                    // MaxEnemyAlive instead.
                    SpawnObject();
                }
                else
                {
                    base.ActivateObject(justTriggeredOnEnter, isForced);
                }

                _firstActivation = false;
                ActivatorState.ChangeState(ActivateStates.Active);

            }
        }

        protected override void ToggleObject(bool state, bool force = false)
        {
            // Toggles ObjectToSpawn itself before the base checks, so this also runs when
            // IgnoreActivator is set.
            if (ObjectToSpawn)
            {
                ObjectToSpawn.SetActive(state);
            }

            base.ToggleObject(state, force);
        }

        protected bool CheckConditionsToActivate(bool justTriggeredOnEnter)
        {
            if (IsActivated) return false;

            if (ActivatorState == null) return false;
         
            // Respawn gate: for example, with MinTimeToRespawn 15 and a kill 10 s ago in
            // WaitForReactivation, it returns false. Stay callbacks are refused too, so the player
            // must re-enter the zone.
            if (!IsNightOnlyEnemy && !_firstActivation && (_timer < MinTimeToRespawn || !justTriggeredOnEnter)
                && ActivatorState.CurrentState == ActivateStates.WaitForReactivation)
            {
                return false;
            }
          
            if (ActivatorState.CurrentState == ActivateStates.Disabled 
                || ActivatorState.CurrentState == ActivateStates.WaitUntilPlayerDeath) return false;

            // Blocked while the parent activator has the player staying inside its zone.
            if (!IsNightOnlyEnemy && ParentActivator && ParentActivator.IsActivated && ParentActivator.IsStayingInCollider)
            {
                return false;
            }

            // For example, with EnemyCount 3 and the limit on, the fourth activation is refused.
            if (IsUnlimitedQuantity || (!IsUnlimitedQuantity && _enemiesSpawned < EnemyCount))
            {
                if (IsNightOnlyEnemy && !Singleton<BGLevelManager>.Instance.IsFuture 
                                     && !Singleton<BGLevelManager>.Instance.IsNight)
                {
                    return false;
                }
                
                if (!IsObjectAlreadyCreated)
                {
                    // For example, with MaxEnemyAlive 1, no new clone appears until
                    // SpawnedObjectKilled lowers the count.
                    return _currentEnemyAlive < MaxEnemyAlive;
                }
                
                if (ObjectToSpawn && ObjectToSpawn.activeSelf)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }

            return false;
        }

        private void SpawnObject()
        {
            if (ObjectToSpawn != null)
            {
                // The clone is not parented or stored, and it copies the activator's world
                // position and rotation.
                Instantiate(ObjectToSpawn, transform.position, transform.rotation);
            }

            if (!IsUnlimitedQuantity)
            {
                _enemiesSpawned++;
            }
            _currentEnemyAlive++;
        }

        private void DespawnNightObject()
        {
            if (_spawnObject != null)
            {
                // Plays the death effect from ObjectToSpawn's BGHealth, then calls the base
                // DeactivateObject, which skips this class's IsActivated check and timer reset.
                var enemyHealth = ObjectToSpawn.GetComponent<BGHealth>();
                if (enemyHealth)
                {
                    Helpers.PlayParticle(enemyHealth.DeathEffect, ObjectToSpawn);
                }

                base.DeactivateObject();
            }
        }

        public void SpawnedObjectKilled()
        {
            // OnPlayerDeath waits for a player respawn, Never disables the activator for good, and
            // DistanceAndDeath waits for the timer and a new zone entry.
            if (ReactivateType == ReactivateTypes.OnPlayerDeath)
            {
                ActivatorState.ChangeState(ActivateStates.WaitUntilPlayerDeath);
            }
            else if (ReactivateType == ReactivateTypes.Never)
            {
                ActivatorState.ChangeState(ActivateStates.Disabled);
            }
            else if (ReactivateType == ReactivateTypes.DistanceAndDeath)
            {
                ActivatorState.ChangeState(ActivateStates.WaitForReactivation);
            }

            if (RestorePosition)
            {
                _spawnObject.transform.localPosition = _initialPosition;
            }
            _currentEnemyAlive--;
            _timer = 0;
        }

        protected void OnEnable()
        {
            // Events are received only while this component is enabled.
            EventRegister.MMEventStartListening<CorgiEngineEvent>(this);
        }

        protected void OnDisable()
        {
            EventRegister.MMEventStopListening<CorgiEngineEvent>(this);
            if (RestorePosition && _spawnObject != null)
            {
                _spawnObject.transform.localPosition = _initialPosition;
            }
        }

        public void OnMMEvent(CorgiEngineEvent corgiEngineEvent)
        {
            switch (corgiEngineEvent.EventType)
            {
                case CorgiEngineEventTypes.Respawn:
                    OnPlayerRespawn();
                    break;
                case CorgiEngineEventTypes.DespawnNightObjects:
                    if (IsNightOnlyEnemy)
                    {
                        DespawnNightObject();
                    }
                    break;
            }
        }

        void OnPlayerRespawn()
        {
            if (ActivatorState == null)
            {
                return;
            }
            
            // Only a kill waiting for player death is released here; activation still goes through
            // CheckConditionsToActivate.
            if (ActivatorState.CurrentState == ActivateStates.WaitUntilPlayerDeath)
            {
                ActivatorState.ChangeState(ActivateStates.Active);
            }
        }
        
        /// <summary>
        /// Inactive at start, Active after an activation, then one of the waiting states or
        /// Disabled after a kill.
        /// </summary>
        public enum ActivateStates
        {
            Inactive,
            Active,       
            WaitUntilPlayerDeath,   
            WaitForReactivation,    
            Disabled             
        }
        
        public enum ReactivateTypes
        {
            DistanceAndDeath,
            OnPlayerDeath,
            Never
        }
    }
}
