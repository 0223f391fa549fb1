/*
 * Switches one BGPathMovement between two template components, a swinging one and a travel one, by
 * copying every public field of the template into it. Start and Reset load the swinging path, and
 * FastTravel loads the travel path. Each switch forbids movement and disables the component first,
 * then re-enables it and authorizes movement. SetParameters must run before TeleportToDestination,
 * which hands the stored gate and level names to the GameManager.
 */
using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// Object that has two different path on which he moves to show teleport
    /// </summary>
    public class FastTravelShip : MonoBehaviour
    {
        public BGPathMovement MovementSwinging;
        public BGPathMovement MovementTravel;
        public GameObject Shipman;

        protected BGPathMovement _pathMovement;

        protected GameObject _linkedGameObject;
        protected string _levelName;
        protected string _checkpointName;

        protected bool _wasStarted;
        private void Start()
        {
            _pathMovement = GetComponent<BGPathMovement>();
            Reset();
            _wasStarted = true;
        }

        public void SetParameters(GameObject instigator, string levelName, string checkpointName)
        {
            // The instigator must carry a FungusInteractable, or this line fails.
            _linkedGameObject = instigator.GetComponent<FungusInteractable>().LinkedGameObject;
            _levelName = levelName;
            _checkpointName = checkpointName;
        }

        /// <summary>
        /// Call FastTravel
        /// </summary>
        public void FastTravel()
        {
            // Movement is stopped and the component disabled while its fields are overwritten, so
            // no update runs between the copy steps.
            _pathMovement.ForbidMovement();
            _pathMovement.enabled = false;
            // GetFields without binding flags returns public fields only; reference-type fields
            // end up pointing at the same objects as the template's.
            var fields = MovementTravel.GetType().GetFields();
            foreach (var field in fields)
            {
                field.SetValue(_pathMovement, field.GetValue(MovementTravel));
            }
            _pathMovement.enabled = true;
            _pathMovement.AuthorizeMovement();
        }

        public void TeleportToDestination()
        {
            PersistentSingleton<GameManager>.Instance.SetGateNameInDifferentScene(_checkpointName);
            // The level to load is the stored name plus "wrapper", e.g. "Forest" gives
            // "Forestwrapper".
            PersistentSingleton<GameManager>.Instance.GoToLevel(_levelName + "wrapper");
        }

        private void Reset()
        {
            _pathMovement.ForbidMovement();
            _pathMovement.enabled = false;
            var fields = MovementSwinging.GetType().GetFields();
            foreach (var field in fields)
            {
                field.SetValue(_pathMovement, field.GetValue(MovementSwinging));
            }
            _pathMovement.enabled = true;
            _pathMovement.AuthorizeMovement();
        }
 
        /// <summary>
        /// Disabling goes back to the swinging path, so a later enable resumes swinging rather than
        /// travel.
        /// </summary>
        private void OnDisable()
        {
            if (_wasStarted)
            {
                Reset();
            }
        }

        private void OnEnable()
        {
            if (_wasStarted)
            {
                _pathMovement.enabled = true;
                _pathMovement.AuthorizeMovement();
            }
        }
    }
}
