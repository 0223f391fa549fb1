// Stand-in for MoreMountains Tools' AIDecision (the game's version): a test an AIBrain's transitions evaluate.
using UnityEngine;

namespace MoreMountains.Tools
{
	public abstract class AIDecision : MonoBehaviour
	{
		/// <summary>The last result the decision stored.</summary>
		public bool Result;

		protected AIBrain _brain;
		protected bool _initialized;

		public abstract bool Decide();

		protected virtual void Awake()
		{
			_brain = this.gameObject.GetComponentInParent<AIBrain>();
		}

		protected virtual void Start()
		{
			InitializeOnce();
		}

		/// <summary>Called by the brain that owns this decision, so the decision knows it before its own Start.</summary>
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

		public virtual void Initialization() { }

		public virtual void OnEnterState() { }

		public virtual void OnExitState() { }
	}
}
