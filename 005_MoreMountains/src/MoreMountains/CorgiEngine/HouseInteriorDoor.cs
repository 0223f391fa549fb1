/*
 * Shows a door as closed or opened by swapping its sprite, and exposes that state as an integer
 * through the Saveable interface.
 */
using UnityEngine;
using Assets.SimpleLocalization;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
    public class HouseInteriorDoor : MonoBehaviour, Saveable
    {
        public enum States
        {
            Closed,
            Opened
        }

        public States State;
        public Sprite ClosedSprite;
        public Sprite OpenedSprite;

        protected SpriteRenderer _spriteRenderer;

        void Start()
        {
            _spriteRenderer = GetComponent<SpriteRenderer>();
            InitState();
        }

        public void InitState()
        {
            if (State == States.Closed)
            {
                CloseDoor();
            }
            else if(State == States.Opened)
            {
                OpenDoor();
            }
        }

        public void CloseDoor()
        {
            _spriteRenderer.sprite = ClosedSprite;
            State = States.Closed;
        }

        public void OpenDoor()
        {
            _spriteRenderer.sprite = OpenedSprite;
            State = States.Opened;
        }

        /// <summary>
        /// Closed maps to 0 and Opened to 1, following the enum order.
        /// </summary>
        public int GetState()
        {
            return (int)State;
        }

        /// <summary>
        /// Only stores the state; the sprite changes when InitState runs, which Start does once, so
        /// a later load needs InitState called again.
        /// </summary>
        public void SetState(int state)
        {
            State = (States)state;
        }
    }
}
