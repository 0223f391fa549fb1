// Stand-in for MoreMountains Tools' AIAction (the game's version): an action an AIBrain performs while its state is current.
using UnityEngine;

namespace MoreMountains.Tools
{
	public abstract class AIAction : MonoBehaviour
	{
		/// <summary>
		/// The game's actions start their work inside "if (CanPerformAction())". Starters (attacks, coroutines,
		/// tweens) must run once per stay in the state, steering actions every frame; which one an action was is
		/// inspector data that is lost, so it is this field: true = once per state, false = every perform.
		/// </summary>
		public bool PerformOnlyOncePerState = true;

		protected AIBrain _brain;
		/// <summary>How many times CanPerformAction let the action through since the state was entered (or _change was reset).</summary>
		protected int _change;
		protected bool _initialized;

		protected virtual void Awake()
		{
			_brain = this.gameObject.GetComponentInParent<AIBrain>();
		}

		protected virtual void Start()
		{
			InitializeOnce();
		}

		/// <summary>Called by the brain that owns this action, so the action knows it before its own Start.</summary>
		public virtual void SetBrain(AIBrain brain)
		{
			_brain = brain;
			InitializeOnce();
		}

		protected void InitializeOnce()
		{
			if (_initialized)
			{
				return;
			}
			if (_brain == null)
			{
				_brain = this.gameObject.GetComponentInParent<AIBrain>();
			}
			_initialized = true;
			Initialization();
		}

		protected virtual void Initialization() { }

		public virtual void PerformAction() { }

		/// <summary>With PerformOnlyOncePerState: true only for the first perform after entering the state (or after _change is reset). Otherwise always true.</summary>
		protected virtual bool CanPerformAction()
		{
			if (PerformOnlyOncePerState && _change >= 1)
			{
				return false;
			}
			_change++;
			return true;
		}

		public virtual void OnEnterState()
		{
			_change = 0;
		}

		public virtual void OnExitState()
		{
			_change = 0;
		}
	}
}
