/*
 * Attaches a Player-tagged character to the linked zip line when the character's BGCharacterRope
 * component reports contact with this hook's collider (tolerance 0.02). The zip line must have no
 * player on it and the character must not already be on a rope. The same check runs on enter and
 * on every stay, so a character still overlapping when the conditions first become true gets
 * attached then. The hook's Collider2D is read from this GameObject in Start.
 */
using MoreMountains.CorgiEngine;
using UnityEngine;
public class ZipLineHook : MonoBehaviour
{
    public ZipLineRope ZipLineRope;
    Collider2D _collider;
    void Start () 
    {
        _collider = GetComponent<Collider2D>();
    }
    public virtual void OnTriggerEnter2D(Collider2D collider) 
    {
        if (collider.gameObject.CompareTag("Player"))
        {
            BGCharacterRope rope = collider.gameObject.GetComponent<BGCharacterRope>();
            if ((rope != null) && (!ZipLineRope.IsPlayerOnTheRope()) && (rope.CurrentRope == null) && rope.CheckIsCollidingWithRope(_collider, 0.02f))
            {
                rope.OnRopeEnter(ZipLineRope, _collider);
            }
        }
    }
    public virtual void OnTriggerStay2D(Collider2D collider)
    {
        if (collider.gameObject.CompareTag("Player"))
        {
            BGCharacterRope rope = collider.gameObject.GetComponent<BGCharacterRope>();
            if ((rope != null) && (!ZipLineRope.IsPlayerOnTheRope()) && (rope.CurrentRope == null) && rope.CheckIsCollidingWithRope(_collider, 0.02f))
            {
                rope.OnRopeEnter(ZipLineRope, _collider);
            }
        }
    }
}
