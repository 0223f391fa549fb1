/*
 * Fades a sprite by writing an "_Opacity" float on its material, either at once through
 * SetDissolveValue or over time through a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DissolveEffect : MonoBehaviour
{
    [SerializeField] private SpriteRenderer _spriteRenderer;

    private void Awake()
    {
        // Falls back to a SpriteRenderer on the same object when none is assigned in the
        // inspector.
        if (_spriteRenderer == null)
        {
            _spriteRenderer = GetComponent<SpriteRenderer>();
        }
    }
    
    public void SetDissolveValue(float alpha)
    {
        _spriteRenderer.material.SetFloat("_Opacity", alpha);
    }

    public void Dissolve(float timeLength, bool fadeOut = false)
    {
        StartCoroutine(Dissolve_Coroutine(timeLength, fadeOut));
    }
    
    /// <summary>
    /// Reading .material gives this renderer its own material instance, so other sprites sharing
    /// the asset are not faded. With timeLength 2 and fadeOut true, a timer of 0.5 gives an alpha
    /// of 1 - 0.25 = 0.75. Mathf.Lerp clamps its fraction, so a last frame that pushes the timer
    /// past timeLength still yields exactly 0 or 1. The write after the loop also covers a
    /// timeLength of zero or less, where the loop never runs.
    /// </summary>
    private IEnumerator Dissolve_Coroutine(float timeLength, bool fadeOut = false)
    {
        Material material = _spriteRenderer.material;
        
        float finalValue = fadeOut ? 0 : 1;
        
        float timer = 0f;
        
        while (timer < timeLength)
        {
            timer += Time.deltaTime;
            
            float alpha = fadeOut 
                ? 1 - Mathf.Lerp(0, 1, (timer / timeLength)) 
                : Mathf.Lerp(0, 1, (timer / timeLength));
            
            material.SetFloat("_Opacity", alpha);

            yield return null;
        }

        material.SetFloat("_Opacity", finalValue);

        yield return null;
    }
}
