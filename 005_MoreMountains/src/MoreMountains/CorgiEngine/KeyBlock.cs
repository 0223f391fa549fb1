/*
 * Switches a physics block between locked and unlocked, starting from the State chosen in the
 * Inspector at Awake. Lock and Unlock set the Rigidbody2D constraints, enable or disable the child
 * ActivableWithItem, and record the new State.
 */
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	public class KeyBlock : MonoBehaviour
	{
		public enum States { Locked, Unlocked }

		public States State;

		public virtual void Awake()
		{
			InitState();
		}

		public virtual void InitState()
		{
			if (State == States.Locked)
			{
				Lock();
			}
			else if (State == States.Unlocked)
			{
				Unlock();
			}
		}

		public virtual void Lock()
		{
			// When locked, horizontal movement and rotation are frozen, but the block can still
			// move vertically.
			GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation;
			GetComponentInChildren<ActivableWithItem>().Enabled = true;
			State = States.Locked;
		}

		public virtual void Unlock()
		{
			// When unlocked, only rotation stays frozen, so the block can be pushed sideways.
			GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeRotation;
			GetComponentInChildren<ActivableWithItem>().Enabled = false;
			State = States.Unlocked;
		}
	}
}
