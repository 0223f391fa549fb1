/*
 * Moves a gate between a closed and an open position over time. Activate and Inactivate start the
 * OpenStoneGate or CloseStoneGate coroutine only when no move is running and the gate is in the
 * opposite state. Each coroutine waits its delay, optionally shakes the ProCamera2D camera, moves
 * an object by an offset, waits for the move's length, stops shaking, sets State and fires its
 * UnityEvent. _isMoving blocks overlapping moves, and State changes only once the move is done.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using MoreMountains.Tools;
using Com.LuisPedroFonseca.ProCamera2D;

namespace MoreMountains.CorgiEngine
{
    public class Gate : MonoBehaviour
    {
        /// types used to qualify the different possible states the gates can be in	
        public enum States
        {
            Closed,
            Open
        }


        // The current state of the gate
        public States State;
        public GameObject Door;
        public Vector2 OpenDestination;
        public Vector2 CloseDestination;
        /// <summary>
        /// Seconds waited after Activate or Inactivate before the move starts.
        /// </summary>
        public float TimeBeforeOpen         = 0.25f;
        public float TimeBeforeClose        = 0.25f;
        /// <summary>
        /// Passed to MMMovement.MoveFromTo and also used as the wait after it, so it acts as the
        /// move's duration in seconds.
        /// </summary>
        public float OpenSpeed              = 2f;
        public float CloseSpeed             = 0.25f;

        public bool ShakeCameraOnOpen = true;
        public Vector2 ShakeCameraOpenParameters = new Vector2(0.4f, 0.1f);
        public bool ShakeCameraOnClose;
        public Vector2 ShakeCameraCloseParameters = new Vector2(0.4f, 0.1f);
        public string ShakeOpenPresetName;
        public string ShakeClosePresetName;
        public UnityEvent EventOnFinishActivation;
        public UnityEvent EventOnFinishInactivation;

        protected bool _isMoving = false;

        /// <summary>
        /// On awake, initializes the state
        /// </summary>
        public virtual void Awake()
        {
            InitState();
        }

        /// <summary>
        /// Initializes gate state
        /// </summary>
        public virtual void InitState()
        {
            // Routes the inspector-set State through Lock or Unlock, so overrides of those run
            // once at Awake.
            if (State==States.Closed)
            {
                Lock();
            }
            else if (State == States.Open)
            {
                Unlock();
            }
        }

        /// <summary>
        /// Lock gate
        /// </summary>
        public virtual void Lock()
        {
            State = States.Closed;
        }

        /// <summary>
        /// Unlock gate
        /// </summary>
        public virtual void Unlock()
        {
            State = States.Open;
        }

        public virtual void Activate()
        {
            // Ignored while a move runs or when the gate is already open, so repeated calls cannot
            // stack moves.
            if (!_isMoving && State == States.Closed) {
                StartCoroutine(OpenStoneGate());
            }
        }

        public virtual void Inactivate()
        {
            if (!_isMoving && State == States.Open)
            {
                StartCoroutine(CloseStoneGate());
            }
        }

        /// <summary>
        /// Opens the stone gate
        /// </summary>
        public virtual IEnumerator OpenStoneGate()
        {
            _isMoving = true;

            yield return new WaitForSeconds(TimeBeforeOpen);

            if (ShakeCameraOnOpen)
            {
                BGLevelManager.Instance.Camera2d.GetComponent<ProCamera2DShake>().Shake(ShakeOpenPresetName);
            }

            // Opening moves this gate's own GameObject by OpenDestination, measured from where it
            // stands now, so each cycle starts from the current position.
            StartCoroutine(MMMovement.MoveFromTo
            (
                gameObject,
                gameObject.transform.position,
                new Vector2(gameObject.transform.position.x + OpenDestination.x, gameObject.transform.position.y + OpenDestination.y),
                OpenSpeed,
                0.0025f
            ));

            // E.g. TimeBeforeOpen 0.25 and OpenSpeed 2 put the Unlock about 2.25 seconds after
            // Activate.
            yield return new WaitForSeconds(OpenSpeed);

            // Runs even when ShakeCameraOnOpen is false.
            BGLevelManager.Instance.Camera2d.GetComponent<ProCamera2DShake>().StopShaking();
            _isMoving = false;
            Unlock();

            if (EventOnFinishActivation!=null)
            {
                EventOnFinishActivation.Invoke();
            }
        }


        /// <summary>
        /// Closes the stone gate
        /// </summary>
        public virtual IEnumerator CloseStoneGate()
        {
            _isMoving = true;

            yield return new WaitForSeconds(TimeBeforeClose);

            if (ShakeCameraOnClose)
            {
                BGLevelManager.Instance.Camera2d.GetComponent<ProCamera2DShake>().Shake(ShakeClosePresetName);
            }

            // Closing moves the Door object, not this GameObject, by CloseDestination from its
            // current position.
            StartCoroutine(MMMovement.MoveFromTo
            (
                Door,
                Door.transform.position,
                new Vector2(Door.transform.position.x + CloseDestination.x, Door.transform.position.y + CloseDestination.y),
                CloseSpeed,
                0.0025f
            ));

            yield return new WaitForSeconds(CloseSpeed);
            
            BGLevelManager.Instance.Camera2d.GetComponent<ProCamera2DShake>().StopShaking();
            _isMoving = false;
            // The gate only counts as closed after the wait, so Activate stays blocked for the
            // whole close.
            Lock();

            if (EventOnFinishInactivation!=null)
            {
                EventOnFinishInactivation.Invoke();
            }
        }
    }
}
