/*
 * Lays out a chain of sprites end to end and scrolls them as an endless loop. Setting position
 * rebuilds the layout, then shifts every sprite by the wrapped position. Sprites that move past
 * either end of the chain are moved to the other end. Runs in edit mode, so inspector changes
 * re-layout immediately.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class SpriteCycle : MonoBehaviour
{
    public List<SpriteRenderer> spriteRenderers = new List<SpriteRenderer>();
    [Range(0f, 1f)]
    public float offset = 0;

    /// <summary>
    /// Sum of sprite widths, recomputed on every position set.
    /// </summary>
    float totalWidth = 1;
    float mPosition;

    public float position
    {
        get
        {
            return mPosition;
        }
        set
        {
            float scaleX = this.transform.localScale.x;
            mPosition = value;
            // Divides by a positive x scale, so position 10 at scale 2 becomes 5; a scale of zero
            // or below is left undivided.
            if (scaleX > 0f)
            {
                mPosition /= scaleX;
            }

            // Entries with a null renderer or sprite are skipped and add no width.
            Vector3 localPosition = Vector3.zero;
            totalWidth = 0f;

            // normalize local position of Sprites in chain
            for (int i = 0; i < spriteRenderers.Count; ++i)
            {
                SpriteRenderer spriteRenderer = spriteRenderers[i];
                if (spriteRenderer && spriteRenderer.sprite)
                {
                    spriteRenderer.transform.localPosition = localPosition;
                    localPosition.x += spriteRenderer.sprite.bounds.size.x;
                    totalWidth += spriteRenderer.sprite.bounds.size.x;
                }
            }

            // correct local position of sprites in chain
            // expect a endless cycling of sprites
            float position = mPosition % totalWidth;
            // C# % keeps the sign, so -5 % 6 is -5. With three 2-wide sprites at 0, 2 and 4, this
            // gives -5, -3 and -1. The first two are at or below -2, so each gets +6, ending at 1,
            // 3 and -1.
            for (int i = 0; i < spriteRenderers.Count; ++i)
            {
                SpriteRenderer spriteRenderer = spriteRenderers[i];
                if (spriteRenderer && spriteRenderer.sprite)
                {
                    Vector3 flootLocalPosition = spriteRenderer.transform.localPosition + (Vector3.right * position);
                    if (flootLocalPosition.x <= -spriteRenderer.sprite.bounds.size.x)
                    {
                        flootLocalPosition.x += totalWidth; // beyond left: reset to right
                    }
                    else if (flootLocalPosition.x > totalWidth)
                    {
                        flootLocalPosition.x -= totalWidth; // beyond right: reset to left
                    }
                    // An offset of 0.5 with width 6 shifts every sprite left by 3.
                    flootLocalPosition.x -= offset * totalWidth; // offset sub pixel cycling
                    spriteRenderer.transform.localPosition = flootLocalPosition;
                }
            }
        }
    }

    void Awake()
    {
        // Lays the chain out at zero scroll on load and on each inspector change.
        position = 0;
    }

    void OnValidate()
    {
        position = 0;
    }
}
