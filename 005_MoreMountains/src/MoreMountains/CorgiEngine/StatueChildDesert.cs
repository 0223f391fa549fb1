/*
 * Tracks a desert statue's saveable state and swaps a chained fungus object for a rescued one once
 * both hands are unchained. The state is saved and restored as an integer, and disabling the
 * object stops the looped sound tracked by _loopSfxId.
 */
using UnityEngine;
using MoreMountains.Tools;
using UnityEngine.UI;

namespace MoreMountains.CorgiEngine
{
	public class StatueChildDesert : MonoBehaviour, Saveable
	{
		public enum States { Buried, Activated};

		public States State;

		public GameObject HandLeftParent;
		public GameObject HandLeft;
		public GameObject HandRightParent;
		public GameObject HandRight;
		public GameObject FungusChained;
		public GameObject FungusRescued;

		[Header("Sounds")]
		public string AppearSfxName;
		public string MonolithLightsSfxName;
		public string TimeChangeSfxName;
		public string ActivatedIdleSfxName;

		[Header("Particles")]
		public GameObject AppearPFX;

		protected uint _loopSfxId;

		private int _handsUnchainedCounter = 0;

		protected void Start() {
		}

		public void HandUnchained() {
			_handsUnchainedCounter++;
			// Only the second call triggers the swap; further calls increment the counter but do
			// nothing else.
			if (_handsUnchainedCounter == 2) {
				FungusChained.SetActive(false);
				FungusRescued.SetActive(true);
			}
		}

		protected void OnEnable() {
		}


		protected void OnDisable()
		{
			if (SoundManager.Instance != null)
			{
				SoundManager.Instance.StopLoopedSound(_loopSfxId);
				_loopSfxId = 0;
			}
		}

		public int GetState() {
			return (int)State;
		}

		public void SetState(int state) {
			State = (States)state;
		}
	}
}
