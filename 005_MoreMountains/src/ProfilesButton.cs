/*
 * Fills a profile slot button with the profile name and a location line, and hides the location
 * line when it is empty.
 */
using Doozy.Engine.UI;
using TMPro;
using UnityEngine;

public class ProfilesButton : MonoBehaviour
{
    [SerializeField] public TextMeshProUGUI LocationText;
    [SerializeField] private UIButton _buttonProfile;
    public void SetText(string profileName, string locationName)
    {
        _buttonProfile.TextMeshProLabel.text = profileName;
        LocationText.text = locationName;
        // Only an exact empty string hides the line; any other value, including null, leaves it
        // visible.
        if (locationName == "")
            LocationText.gameObject.SetActive(false);
        else
            LocationText.gameObject.SetActive(true);
    }
}
