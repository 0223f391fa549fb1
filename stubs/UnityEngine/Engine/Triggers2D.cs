// Stand-in for Unity's 2D trigger messages: after each fixed step, a trigger collider that overlaps another collider (one of the two on a Rigidbody2D) sends OnTriggerEnter2D, OnTriggerStay2D and OnTriggerExit2D to both objects.
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public partial class Collider2D
	{
		static readonly HashSet<KeyValuePair<Collider2D, Collider2D>> s_Touching = new HashSet<KeyValuePair<Collider2D, Collider2D>>();

		static Collider2D()
		{
			PlayerLoop.FixedStep += StepTriggers;
			PlayerLoop.Resetting += s_Touching.Clear;
		}

		static void StepTriggers()
		{
			Collider2D[] colliders = Object.FindObjectsOfType<Collider2D>();
			var touching = new HashSet<KeyValuePair<Collider2D, Collider2D>>();
			for (int i = 0; i < colliders.Length; i++)
			{
				for (int j = i + 1; j < colliders.Length; j++)
				{
					Collider2D a = colliders[i], b = colliders[j];
					if (!a.isTrigger && !b.isTrigger) continue;
					if (a.GetComponentInParent<Rigidbody2D>() == null && b.GetComponentInParent<Rigidbody2D>() == null) continue;
					if (!a.isActiveAndEnabled || !b.isActiveAndEnabled || !Overlaps(a, b)) continue;
					touching.Add(new KeyValuePair<Collider2D, Collider2D>(a, b));
				}
			}
			foreach (var pair in touching)
			{
				SendTrigger(pair, s_Touching.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
			}
			foreach (var pair in s_Touching)
			{
				if (!touching.Contains(pair) && pair.Key != null && pair.Value != null) SendTrigger(pair, "OnTriggerExit2D");
			}
			s_Touching.Clear();
			s_Touching.UnionWith(touching);
		}

		/// <summary>
		/// Unity tests the colliders' real shapes, but this stub compares only their axis-aligned
		/// bounds. For example, two circles whose boxes touch only at the corners count as
		/// overlapping here.
		/// </summary>
		static bool Overlaps(Collider2D a, Collider2D b)
		{
			Bounds ba = a.bounds, bb = b.bounds;
			return ba.min.x <= bb.max.x && ba.max.x >= bb.min.x && ba.min.y <= bb.max.y && ba.max.y >= bb.min.y;
		}

		static void SendTrigger(KeyValuePair<Collider2D, Collider2D> pair, string message)
		{
			if (pair.Key.gameObject.activeInHierarchy) Engine.SendMessage(pair.Key.gameObject, message, pair.Value, true, SendMessageOptions.DontRequireReceiver);
			if (pair.Value != null && pair.Value.gameObject.activeInHierarchy) Engine.SendMessage(pair.Value.gameObject, message, pair.Key, true, SendMessageOptions.DontRequireReceiver);
		}
	}
}
