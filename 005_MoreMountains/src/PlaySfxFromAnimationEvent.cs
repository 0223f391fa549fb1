/*
 * Plays a named sound effect at this object when an animation event calls PlayWalkSfx.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
public class PlaySfxFromAnimationEvent : MonoBehaviour
{
  public string AbilityStartSfxName = null;


  public void PlayWalkSfx()
  {
    // The sound named by AbilityStartSfxName is played at this object.
    PersistentSingleton<SoundManager>.Instance.PlaySound(AbilityStartSfxName, gameObject);
  }
}
