// Stand-in for Anima2D's SpriteMeshInstance: keeps its colour and sorting layer; nothing is drawn.
using UnityEngine;

namespace Anima2D
{
	public class SpriteMeshInstance : MonoBehaviour
	{
		public Color color = Color.white;
		public string sortingLayerName = "Default";
	}
}
