/*
 * Shows or hides the enabled rune object to match the collected flag passed in.
 */
using UnityEngine;

public class RuneInTablet : MonoBehaviour
{
    [SerializeField] private GameObject _disabledRune;
    [SerializeField] private GameObject _enabledRune;
    
    public void SetCollected(bool collected)
    {
        _enabledRune.SetActive(collected);
    }
}
