/*
 * Switches six post-processing effects in the PostProcessVolume on the same GameObject on or off
 * according to a JALVIBEXQualityLevel. Low turns off bloom, ambient occlusion, lens distortion,
 * vignette, chromatic aberration and color grading; Medium turns off the first five and turns
 * color grading on; High and Ultra turn all six on. The JALVIBEXQuality.CurrentQualityLevel setter
 * calls SetPostEffectsState on the instance it found whenever a level is saved, and Start calls it
 * once with the current level. Because each branch sets fixed states, repeated calls with the same
 * level leave the profile unchanged.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

// can be placed on objects with a postprocessvolume & postprocessprofile attatched. 
// when the quality level is changed, this script will switch some of the post effects off, if not need at that quality level.

public class PostQualitySetting : MonoBehaviour
{
    /// <summary>
    /// Compares the level by enum order (Low 0 &lt; Medium 1 &lt; High 2 &lt; Ultra 3), so an
    /// out-of-range cast value such as 7 falls into the all-on branch and -1 into the all-off path.
    /// Effects not present in the profile are skipped with a log line rather than added.
    /// </summary>
    public void SetPostEffectsState(JALVIBEXQualityLevel a_qualityLevel)
    {
        Bloom bloom = null;
        AmbientOcclusion ao = null;
        ColorGrading color = null;
        LensDistortion lensDistort = null;
        Vignette vignette = null;
        ChromaticAberration chromaticAberration = null;


        // Only the volume on this same GameObject is looked at, not volumes elsewhere in the
        // scene; without one the method logs an error and changes nothing.
        PostProcessVolume activeVolume = this.gameObject.GetComponent<PostProcessVolume>();

        Debug.Log("running PostQualitySettings script.");

        if (activeVolume == null)
        {
            Debug.LogError("post effects quality settings cant find a postprocessvolume to set");
            return;
        }
        else
        {
            Debug.Log("[QUALITY] continuing qual = " + a_qualityLevel);
        }

        // Low and Medium share this branch; the nested check further down splits them only for
        // color grading.
        if (a_qualityLevel < JALVIBEXQualityLevel.High)
        {
            Debug.Log("[QUALITY] quality level is < high, trying to disable bloom & ao, & lens distort, & vignette, & chormaticaberration");

            // TryGetSettings leaves bloom null when the profile holds no Bloom settings, so the
            // null check guards the access to its active flag.
            activeVolume.profile.TryGetSettings(out bloom);

            if (bloom != null)
            {
                // Checking active first means the log line appears only when the state really
                // changes; the same test-then-set pattern repeats for each effect.
                if (bloom.active)
                {
                    Debug.Log("[QUALITY] deactivating  bloom");
                    bloom.active = false;
                }
            }
            else
            {
                Debug.Log("[QUALITY] bloom = null, so no deactivating");
            }

            // AO is handled independently of bloom, so a profile lacking bloom still has its AO
            // turned off.
            activeVolume.profile.TryGetSettings(out ao);

            if (ao != null)
            {
                if (ao.active)
                {
                    Debug.Log("[QUALITY] deactivating AO");
                    ao.active = false;
                }
            }
            else
            {
                Debug.Log("[QUALITY] ao = null, so no deactivating");
            }

            activeVolume.profile.TryGetSettings(out lensDistort);

            if (lensDistort != null)
            {
                if (lensDistort.active)
                {
                    Debug.Log("[QUALITY] deactivating LensDistortion");
                    lensDistort.active = false;
                }
            }
            else
            {
                Debug.Log("[QUALITY] lensdistortion = null, so no deactivating");
            }

            activeVolume.profile.TryGetSettings(out vignette);

            if (vignette != null)
            {
                if (vignette.active)
                {
                    Debug.Log("[QUALITY] deactivating  vignette");
                    vignette.active = false;
                }
            }
            else
            {
                Debug.Log("[QUALITY] vignette = null, so no deactivating");
            }

            activeVolume.profile.TryGetSettings(out chromaticAberration);

            if (chromaticAberration != null)
            {
                if (chromaticAberration.active)
                {
                    Debug.Log("[QUALITY] deactivating  chromaticaberration");
                    chromaticAberration.active = false;
                }
            }
            else
            {
                Debug.Log("[QUALITY] chromaticAberration = null, so no deactivating");
            }

            // Within the below-High branch this picks out Low: Low (0) < Medium (1) disables color
            // grading, while Medium (1) is not below Medium and re-enables it, so stepping up from
            // Low to Medium restores grading.
            if (a_qualityLevel < JALVIBEXQualityLevel.Medium)
            {
                activeVolume.profile.TryGetSettings(out color);

                if (color != null)
                {
                    if (color.active)
                    {
                        Debug.Log("[QUALITY] deactivating color grading");
                        color.active = false;
                    }
                }
                else
                {
                    Debug.Log("[QUALITY] colorgrading = null, so no deactivating");
                }
            }
            else
            {
                activeVolume.profile.TryGetSettings(out color);

                if (color != null)
                {
                    if (!color.active)
                    {
                        Debug.Log("[QUALITY] activating color grading");
                        color.active = true;
                    }
                }
                else
                {
                    Debug.Log("[QUALITY] colorgrading = null, so no activating");
                }
            }
        }
        else
        {
            // High and Ultra both land here and enable all six effects, undoing whatever a lower
            // level switched off earlier on the same profile.
            Debug.Log("[QUALITY] quality level is >= high, ensuring bloom & ao, & lensDistortion, & Vignette, & ChormaticAberration are activated");
            
            activeVolume.profile.TryGetSettings(out bloom);

            if (bloom != null)
            {
                if (!bloom.active)
                {
                    Debug.Log("[QUALITY] activating  bloom");
                    bloom.active = true;
                }
            }
            else
            {
                Debug.Log("[QUALITY] bloom = null, so no activating");
            }

            activeVolume.profile.TryGetSettings(out ao);

            if (ao != null)
            {
                if (!ao.active)
                {
                    Debug.Log("[QUALITY] activating AO");
                    ao.active = true;
                }
            }
            else
            {
                Debug.Log("[QUALITY] ao = null, so no activating");
            }

            activeVolume.profile.TryGetSettings(out lensDistort);

            if (lensDistort != null)
            {
                if (!lensDistort.active)
                {
                    Debug.Log("[QUALITY] activating  LensDistortion");
                    lensDistort.active = true;
                }
            }
            else
            {
                Debug.Log("[QUALITY] lensDistortion = null, so no activating");
            }

            activeVolume.profile.TryGetSettings(out vignette);

            if (vignette != null)
            {
                if (!vignette.active)
                {
                    Debug.Log("[QUALITY] activating  bloom");
                    vignette.active = true;
                }
            }
            else
            {
                Debug.Log("[QUALITY] vignette = null, so no activating");
            }

            activeVolume.profile.TryGetSettings(out chromaticAberration);

            if (chromaticAberration != null)
            {
                if (!chromaticAberration.active)
                {
                    Debug.Log("[QUALITY] activating  chromaticAberration");
                    chromaticAberration.active = true;
                }
            }
            else
            {
                Debug.Log("[QUALITY] chromaticAberration = null, so no activating");
            }


            // Color grading is re-enabled last, so a switch straight from Low to High restores it
            // together with the other five effects.
            activeVolume.profile.TryGetSettings(out color);

            if (color != null)
            {
                if (!color.active)
                {
                    Debug.Log("[QUALITY] activating colorgrading");
                    color.active = true;
                }
            }
            else
            {
                Debug.Log("[QUALITY] colorgrading = null, so no activating");
            }
        }
    }

    /// <summary>
    /// Reading CurrentQualityLevel can itself save a level and call this method again on the
    /// instance JALVIBEXQuality found, so this method may run twice at start.
    /// </summary>
    void Start ()
    {
        // check the current quality level and set post fx on start
        SetPostEffectsState(JALVIBEXQuality.CurrentQualityLevel);
    }

	// Update is called once per frame
	void Update ()
    {

	}

}
