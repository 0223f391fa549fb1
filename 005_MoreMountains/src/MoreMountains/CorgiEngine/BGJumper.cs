/*
 * When the first player's controller enters this jumper's trigger, its jump count is reset so it
 * can jump again; other controllers are ignored.
 */
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class BGJumper : Jumper
    {
        public virtual void OnTriggerEnter2D(Collider2D collider)
        {
            if (collider.GetComponent<CorgiController>() == null)
            {
                return;
            }
            if (collider.gameObject != LevelManager.Instance.Players[0].gameObject)
            {
                return;
            }
            
            collider.gameObject.GetComponent<BGCharacterJump>().ResetNumberOfJumps();
        }
    }
}
