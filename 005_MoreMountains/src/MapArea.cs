/*
 * Holds a map area's unlocked and selected state and toggles matching graphics: SetUnlocked swaps
 * between the unlocked and locked graphics, and selection toggles the highlight. Initialize only
 * clears selection and leaves the unlock graphics unchanged.
 */
using UnityEngine;

public class MapArea : MonoBehaviour
{
    [SerializeField]
    private GameObject _unlockedGraphic;

    [SerializeField]
    private GameObject _lockedGraphic;

    [SerializeField]
    private GameObject _selectedGraphic;

    private bool _isUnlocked;
    private bool _isSelected;

    public void Initialize()
    {
        _isSelected = false;
        Deselect();
    }

    public void SetUnlocked(bool unlocked)
    {
        _isUnlocked = unlocked;
        _unlockedGraphic.SetActive(unlocked);
        _lockedGraphic.SetActive(!unlocked);
    }

    public void Select()
    {
        _isSelected = true;
        _selectedGraphic.SetActive(true);
    }

    public void Deselect()
    {
        _isSelected = false;
        _selectedGraphic.SetActive(false);
    }
}
