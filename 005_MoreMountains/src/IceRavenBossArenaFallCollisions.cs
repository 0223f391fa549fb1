/*
 * Swaps the arena between its real and fake layouts by activating exactly one of two parent
 * objects. Restart returns the real one.
 */
using UnityEngine;

public class IceRavenBossArenaFallCollisions : MonoBehaviour
{
    [SerializeField] private GameObject _realArenaLayoutParent;
    [SerializeField] private GameObject _fakeArenaLayoutParent;

    public void DissableCollisions()
    {
        _realArenaLayoutParent.SetActive(false);
        _fakeArenaLayoutParent.SetActive(true);
    }

    public void EnableCollisions()
    {
        _realArenaLayoutParent.SetActive(true);
        _fakeArenaLayoutParent.SetActive(false);
    }

    public void Restart()
    {
        EnableCollisions();
    }
}
