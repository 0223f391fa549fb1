/*
 * Follows the gained-shard popup's Doozy view show and hide start events to keep IsOpen current,
 * refreshing the close icon on open. While open, either of two Rewired buttons on player 0 sends
 * the CloseGainedShardMenu game event.
 */
using UnityEngine;

public class GainedShardMenu : MonoBehaviour
{
    public bool IsOpen { get; private set; }
    [SerializeField] private Doozy.Engine.UI.UIView _UIview;
    [SerializeField] private DifferentPlatformsIcons _closeButtonIcon;

    private void Awake()
    {
        IsOpen = false;
        _UIview.ShowBehavior.OnStart.Event.AddListener(OnStartShowView);
        _UIview.HideBehavior.OnStart.Event.AddListener(OnStartHideView);
    }

    private void Update()
    {
        if (!IsOpen)
        {
            return;
        }

        if (Rewired.ReInput.players.GetPlayer(0).GetButtonDown(4) || Rewired.ReInput.players.GetPlayer(0).GetButtonDown(24))
        {
            Doozy.Engine.GameEventMessage.SendEvent("CloseGainedShardMenu");
        }
    }

    private void OnStartShowView()
    {
        IsOpen = true;
        _closeButtonIcon.ShowProperIcon();
    }

    private void OnStartHideView()
    {
        IsOpen = false;
    }
}
