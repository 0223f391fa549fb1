using Doozy.Engine.UI;
using UnityEngine;

/// <summary>
/// i.  display right press to start icon ( depending on current plantform )
/// </summary>
public class PressToStartMenuController : MonoBehaviour
{
    [SerializeField] UIView                         _UIview;
    [SerializeField] DifferentPlatformsIcons        _startButtonsIcon;

    private int _tabListCurrentIndex;

    private void        Awake()
    {
        _UIview.ShowBehavior.OnStart.Event.AddListener(OnStartShowView);
    }

    /// <summary>
    /// The icon is chosen again on every show, so it follows the platform in use at that moment.
    /// </summary>
    private void        OnStartShowView()
    {
        _startButtonsIcon.ShowProperIcon();
    }
}
