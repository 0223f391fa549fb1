/*
 * Opens a serialized popup whenever any controller disconnects, and closes it when its button is
 * clicked.
 */
using UnityEngine;
using Doozy.Engine.UI;
using Rewired;

public class ControllerDisconnectedPopup : MonoBehaviour
{
    [SerializeField] private UIPopup m_Popup;
    [SerializeField] private UIButton m_Button;
    
    private void Start()
    {
        // Subscribes to a static event, so the matching unsubscribe in OnDestroy keeps a destroyed
        // instance from being called.
        ReInput.ControllerDisconnectedEvent += OnControllerDisconnected;
        
        m_Button.OnClick.OnTrigger.Action += (GameObject a_GameObject) =>
        {
            m_Popup.Hide(false);
        };
    }

    private void OnDestroy()
    {
        ReInput.ControllerDisconnectedEvent -= OnControllerDisconnected;
    }

    private void OnControllerDisconnected(ControllerStatusChangedEventArgs a_Args)
    {
        m_Popup.Show(false);
    }
}
