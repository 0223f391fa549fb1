using UnityEngine;

public static class TransformExtensions
{

	/// <summary>
	/// Depth-first and checks itself first, so the first name match in pre-order wins. Returns null
	/// if nothing matches.
	/// </summary>
	public static Transform FindChildRecursively(this Transform trans, string name)
	{
		if (trans.gameObject.name == name) return trans;

		foreach (Transform child in trans)
		{
			Transform found = FindChildRecursively(child, name);
			if (found != null) return found;
		}
		return null;
	}

	/// <summary>
	/// Sets the layer of a transform and all of its children
	/// </summary>
	/// <param name="trans">Top Transform</param>
	/// <param name="layer">layer to use</param>
	public static void SetLayerRecursively(this Transform trans, int layer)
	{
		trans.gameObject.layer = layer;
		foreach (Transform child in trans)
		{
			SetLayerRecursively(child, layer);
		}
	}

	/// <summary>
	/// Activates or deactivates a transform and all of its children
	/// </summary>
	/// <param name="trans">Top Transform</param>
	/// <param name="newState">New active state of transform</param>
	public static void SetActiveRecursively(this Transform trans, bool newState)
	{
		// Every child's own active flag is set, so children keep the new state if a parent is
		// toggled later.
		trans.gameObject.SetActive(newState);
		int count = trans.childCount;
		for (int i = 0; i < count; i++)
		{
			SetActiveRecursively(trans.GetChild(i), newState);
		}
	}

	/// <summary>
	/// Resets a transform's local position, scale and rotation to 0,1,0
	/// </summary>
	/// <param name="trans">Transform to reset</param>
	public static void ResetLocalPositionScaleRotation(this Transform trans)
	{
		trans.localScale = Vector3.one;
		trans.localPosition = Vector3.zero;
		trans.localRotation = Quaternion.identity;
	}
}
