/*
 * Only holds a read-only inspector reference, SoundInstigator, and has no behaviour.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class SoundLoopable : MonoBehaviour
    {
        [ReadOnly]
        public GameObject SoundInstigator;
    }
}
