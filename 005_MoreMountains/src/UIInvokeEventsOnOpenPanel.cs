using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Events a panel runs when UIScreenManager opens it.
/// </summary>
public class UIInvokeEventsOnOpenPanel : MonoBehaviour
{
    public UnityEvent OnOpenPanel;

    public void InvokeEvents()
    {
        if (OnOpenPanel != null)
        {
            OnOpenPanel.Invoke();
        }
    }
}
