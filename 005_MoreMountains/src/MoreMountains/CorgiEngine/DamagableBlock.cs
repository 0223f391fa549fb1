/*
 * Hides its object a fixed DelayForDestroy after DestroyMainBlock is called. The object is
 * deactivated, not destroyed, and each call starts its own timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
    public class DamagableBlock : MonoBehaviour 
    {   

        [Space(10f)]
        public float DelayForDestroy = 0.3f;

        public void DestroyMainBlock()
        {
            StartCoroutine(CoDestroyMainBlock(DelayForDestroy));
        }

        protected IEnumerator CoDestroyMainBlock(float delay)
        {
            yield return new WaitForSeconds(delay);
            gameObject.SetActive(false);
        }
    }
}
