/*
 * Component that only holds a public integer array, edited through Unity serialization.
 */
using UnityEngine;

public class ShaderLODSettings : MonoBehaviour 
{
	public int[] m_ShaderQualityLOD;
}
