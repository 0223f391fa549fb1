/*
 * Restarts the current animator state at a random normalized time so copies of an object do not
 * animate in step.
 */
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class RandomStartFrame : MonoBehaviour
    {
        void Start()
        {
            Animator animator = GetComponent<Animator>();
            animator.Play(animator.GetCurrentAnimatorStateInfo(0).fullPathHash, -1, UnityEngine.Random.Range(0f, 1f));
        }
    }
}
