/*
 * Starts a water splash when a collider named "Hitbox" enters this trigger. It reads whether that
 * character is swimming, which way it faces and its vertical speed. After a short delay, which is
 * longer when the character is not swimming, it passes these to the parent's FluidManager.
 */
using System.Collections;
using UnityEngine;
using MoreMountains.CorgiEngine;

public class WaterDetector : MonoBehaviour
{
    protected BGCorgiController _controller;
    public float SplashDelayInSec = 0.01f;
    private IEnumerator coroutine;

    private void OnTriggerEnter2D(Collider2D Hit)
    {
        // Only colliders named "Hitbox" produce splashes, and each must have a BGCharacter and a
        // BGCorgiController in its parents.
        if (Hit.name == "Hitbox")
        {
            if (Hit.gameObject.GetComponentInParent<BGCharacter>().MovementState.CurrentState ==
                CharacterStates.MovementStates.Swimming)
            {
                // A positive x scale gives a direction of -1, and a flipped scale gives +1. The
                // splash position is this trigger's x offset from the parent water object.
                if (Hit.gameObject.transform.localScale.x > 0)
                    coroutine = InvokeSplash(transform.position.x - transform.parent.position.x,
                        Hit.gameObject.GetComponentInParent<BGCorgiController>().Speed.y, true, -1f);
                else
                    coroutine = InvokeSplash(transform.position.x - transform.parent.position.x,
                        Hit.gameObject.GetComponentInParent<BGCorgiController>().Speed.y, true, 1f);
            }
            else
            {
                if (Hit.gameObject.transform.localScale.x > 0)
                    coroutine = InvokeSplash(transform.position.x - transform.parent.position.x,
                        Hit.gameObject.GetComponentInParent<BGCorgiController>().Speed.y, false, -1f);
                else
                    coroutine = InvokeSplash(transform.position.x - transform.parent.position.x,
                        Hit.gameObject.GetComponentInParent<BGCorgiController>().Speed.y, false, 1f);
            }

            StartCoroutine(coroutine);
        }
    }

    public IEnumerator InvokeSplash(float positionOfSplash, float VelocityoOfPlayer, bool isSwimming,
        float directionModifier)
    {
        // Every splash waits 0.1 s, and a non-swimming entry also waits SplashDelayInSec. Each
        // entry starts its own coroutine.
        yield return new WaitForSeconds(0.1f);

        if (!isSwimming)
            yield return new WaitForSeconds(SplashDelayInSec);
        transform.parent.GetComponent<FluidManager>().InvokeSplash(positionOfSplash, VelocityoOfPlayer, isSwimming,
            directionModifier);
    }
}
