/*
 * On Start, fires a configured trigger on an Animator, using the Animator on the same object when
 * none is assigned.
 */
using UnityEngine;

public class SetStartAnimation : MonoBehaviour
{
    [SerializeField] private Animator _animator;

    [SerializeField] private string _StartTriggerParameter = "";

    private void Start()
    {
        if (_animator == null)
        {
            _animator = GetComponent<Animator>();
        }

        // If no Animator is assigned and none is found on this object, this line fails.
        _animator.SetTrigger(_StartTriggerParameter);
    }
}
