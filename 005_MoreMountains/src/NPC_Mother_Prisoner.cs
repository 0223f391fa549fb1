/*
 * Sets the Animator's "IdleAnimId" integer, first from the serialized _idleID at Start and then
 * from any later SetIdleAnimation call.
 */
using UnityEngine;

public class NPC_Mother_Prisoner : MonoBehaviour
{
    [SerializeField]private int _idleID = 0;
    
    protected Animator _animator;

    void Start()
    {
        _animator = GetComponent<Animator>();
        SetIdleAnimation(_idleID);
    }

    public void SetIdleAnimation(int idleID)
    {
        _idleID = idleID;
        _animator.SetInteger("IdleAnimId", _idleID);
    }
}
