/*
 * Holds two sprite arrays, two target SpriteRenderers and a shared-index flag. It declares fields
 * only, with no methods.
 */
using MoreMountains.Tools;
using UnityEngine;
using Random = UnityEngine.Random;

namespace MoreMountains.CorgiEngine
{
    public class RandomGraphic : MonoBehaviour
    {
        public Sprite[] Images1;
        public Sprite[] Images2;
        public SpriteRenderer SpriteRenderer1;
        public SpriteRenderer SpriteRenderer2;
        public bool ShareRandomIndex = true;
    }
}
