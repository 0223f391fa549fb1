/*
 * Declares a checkbox type that adds no members of its own to MMSpriteReplace.
 */
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.Tools;

namespace MoreMountains.MMInterface
{
    public class MMCheckbox : MMSpriteReplace
    {
    }
}
