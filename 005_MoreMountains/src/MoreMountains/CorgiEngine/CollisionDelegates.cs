using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// Small class used to expose collision events as delegates that others can subscribe to 
	/// </summary>
	public class CollisionDelegates : MonoBehaviour
	{
		/// <summary>
		/// exposes OnTriggerEnter2D events as subscribable delegates 
		/// </summary>
		public event System.Action<Collider2D> OnTriggerEnter2DDelegate;


		/// <summary>
		/// exposes OnTriggerExit2D events as subscribable delegates 
		/// </summary>
		public event System.Action<Collider2D> OnTriggerExit2DDelegate;


		/// <summary>
		/// exposes OnTriggerStay2D events as subscribable delegates 
		/// </summary>
		public event System.Action<Collider2D> OnTriggerStay2DDelegate;


		/// <summary>
		/// Subclasses that override these handlers must call the base method, or subscribers stop
		/// receiving that event.
		/// </summary>
		public virtual void OnTriggerEnter2D( Collider2D collider )
		{
			// Invoking an event with no subscribers would throw a NullReferenceException, so the
			// null check is required.
			if( OnTriggerEnter2DDelegate != null )
				OnTriggerEnter2DDelegate( collider );
		}


		public virtual void OnTriggerExit2D( Collider2D collider )
		{
			if( OnTriggerExit2DDelegate != null )
				OnTriggerExit2DDelegate( collider );
		}


		public virtual void OnTriggerStay2D( Collider2D collider )
		{
			if( OnTriggerStay2DDelegate != null )
				OnTriggerStay2DDelegate( collider );
		}
	}
}
