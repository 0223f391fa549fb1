// Stand-in for MoreMountains MMInterface's MMSpriteReplace: base of the project's MMCheckbox, which uses none of its members.
using UnityEngine;

namespace MoreMountains.MMInterface
{
	public class MMSpriteReplace : MonoBehaviour
	{
	}
}
