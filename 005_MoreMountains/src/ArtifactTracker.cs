/*
 * Shows or hides an artifact's UI container, and each time visibility is set, refreshes the
 * collected checkmark from the collectibles controller's unlocked state for the configured ID,
 * whether showing or hiding.
 */
using MoreMountains.Tools;
using UnityEngine;

public class ArtifactTracker : MonoBehaviour
{
    [SerializeField]
    private GameObject _artifactContainer;

    [SerializeField]
    private GameObject _collectedCheckmark;

    [SerializeField]
    private string _artifactID;

    public void Initialize()
    {
        _artifactContainer.SetActive(false);
    }

    public void SetVisible(bool visible)
    {
        _artifactContainer.SetActive(visible);

        _collectedCheckmark.SetActive(Singleton<CollectiblesController>.Instance.IsCollectibleUnlocked(_artifactID));

    }
}
