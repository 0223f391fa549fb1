/*
 * When a projectile enters the trigger, the object shows and animates its own sprite and disables
 * its own collider, so it fires only once. After 0.5 s it shakes the camera with the named preset
 * and moves Gate vertically by Destination.y.
 */
using System.Collections;
using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// An instance of this class is supposed to control our Stone Structure Gate instances.
	/// </summary>
	public class StoneStructureGate : MonoBehaviour
	{

		public GameObject Gate;
		public GameObject Trigger;
		public Vector2 Destination;
		public string ShakePresetName;

		public virtual void OnTriggerEnter2D(Collider2D collider)
		{
			if(collider.gameObject.GetComponent<Projectile>())
			{
				GetComponent<SpriteRenderer>().enabled = true;
				GetComponent<Animator>().enabled = true;

				StartCoroutine(OpenGate());

				GetComponent<Collider2D>().enabled = false;
			}
		}

		public virtual IEnumerator OpenGate()
		{
			
			yield return new WaitForSeconds(0.5f);

			Com.LuisPedroFonseca.ProCamera2D.ProCamera2DShake.Instance.Shake(ShakePresetName);

			// Only Destination.y is used: a gate at (4, 2) with Destination.y 5 moves to (4, 7)
			// over 3 s.
			StartCoroutine(MMMovement.MoveFromTo(Gate, Gate.transform.position, new Vector2(Gate.transform.position.x, Gate.transform.position.y + Destination.y), 3.0f, 0.05f));

		}



	}
}
