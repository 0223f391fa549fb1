/*
 * Moves a rock face along a BGPathMovement path. Activate lets the path move and sets the
 * StateComponent to state 1, while SetActivated lets it move and puts it straight at the path's
 * end.
 */
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	public class WaterFallRockFace : MonoBehaviour
    {
        public BGPathMovement FaceMovingPath;
        protected StateComponent _stateComponent;
        /// <summary>
        /// The StateComponent is fetched here, so Activate must not run before Start.
        /// </summary>
        protected void Start()
        {
            _stateComponent= GetComponent<StateComponent>();
        }
        public void Activate()
		{
            FaceMovingPath.AuthorizeMovement();
            _stateComponent.SetState(1);
		}
        public void SetActivated()
        {
            FaceMovingPath.AuthorizeMovement();
            FaceMovingPath.SetOnEnd();
        }
        public void SetInactivated()
        {

        }


    }
}
