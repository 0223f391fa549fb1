// Stand-in for the ReorderableList inspector package (ReorderableArray<T>, [Reorderable]): a plain list wrapper; the attribute only affects the Unity inspector.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ReorderableArray<T> : IEnumerable<T>
{
	public List<T> array = new List<T>();

	public T this[int index]
	{
		get { return array[index]; }
		set { array[index] = value; }
	}

	public int Count { get { return array.Count; } }
	public int Length { get { return array.Count; } }

	public IEnumerator<T> GetEnumerator() { return array.GetEnumerator(); }
	IEnumerator IEnumerable.GetEnumerator() { return array.GetEnumerator(); }
}

[AttributeUsage(AttributeTargets.Field)]
public class ReorderableAttribute : PropertyAttribute
{
	public ReorderableAttribute(string elementNameProperty = null, string elementNameOverride = null)
	{
	}
}
