using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// An instance of this class is supposed to control our Temple Door instances.
	/// </summary>
	public class TempleDoor : MonoBehaviour
	{
		protected Animator _animator;
		public Animator WinesHorizontal;

		// Use this for initialization
		private void Start()
		{
			_animator = GetComponent<Animator>();
		}

		public float DoorOpenTime = 0.3f;

		public void OpenDoor()
		{
			// Freezes every character; neither OpenDoor nor CloseDoor unfreezes them.
			BGLevelManager.Instance.FreezeAllCharacters();

			// _animator is set in Start, so a call before Start skips the door animation.
			if (_animator)
			{
				_animator.SetTrigger("Open");
			}

			if (WinesHorizontal)
			{
				WinesHorizontal.SetTrigger("Open");
			}
		}

		public void CloseDoor()
		{
			if (_animator)
			{
				_animator.SetTrigger("Idle");
			}

			if (WinesHorizontal)
			{
				WinesHorizontal.SetTrigger("Idle");
			}
		}
	}
}
