using UnityEngine;
using MoreMountains.Tools;
using DG.Tweening;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// instead of modifying the prefab, this allows to set the right y offset for each platform the player will take
    /// would be easier if all elevator groups had the same length
    /// </summary>
    public class ElevatorMoving : MonoBehaviour
    {
        private const float _tileWidth = 0.32f;
        private const float _tileHeight = 0.32f;

        public int PathDistance = 1; // by how many tiles the player will have to go in the platform path

        public float _pathYOffset; // this will make the platform up or down a little bit for better collision detection
        public float _topOffset; //the top of the last point is 5 tiles high, but it will change depending of the height of the elevator group

        /// <summary>
        /// Runs in the editor when values change and rewrites the path. Needs a
        /// BGPlatformPathMovement with at least two path elements.
        /// </summary>
        protected void OnValidate()
        {
            SetSizes();
        }

        private void SetSizes()
        {
            BGPlatformPathMovement platformMovement = this.gameObject.GetComponent<BGPlatformPathMovement>();

            platformMovement.PathElements[0].PathElementPosition.x = 0; //the player steps exactly on the platform center
            platformMovement.PathElements[0].PathElementPosition.y = 0 + _pathYOffset + _topOffset; //bottom element is elevator ground level (which starts the elevator group)

            platformMovement.PathElements[1].PathElementPosition.x = 0; //the player steps exactly on the platform center
            platformMovement.PathElements[1].PathElementPosition.y = 0 + _pathYOffset + _topOffset; //bottom element is elevator ground level (which starts the elevator group)

            // Both elements were set to the top position above; only this one becomes the lower
            // target.
            int toChange = 1; //normal would be that the platform is upright then go down to ?
            if (RevertDirection)
            {
                toChange = 0; //0 is a change, the platform is going from down to up, so it changes the other element for the target
            }

            platformMovement.PathElements[toChange].PathElementPosition.x = 0; //the player steps exactly on the platform center
            // Example: PathDistance 3 and _pathYOffset 0.02 give -3 × 0.32 + 0.02 = -0.94.
            // _topOffset is not applied here.
            platformMovement.PathElements[toChange].PathElementPosition.y = (-PathDistance * _tileHeight) + _pathYOffset;

        }

        public bool RevertDirection; //some elevator go from top to down, some from down to top
    }
}
