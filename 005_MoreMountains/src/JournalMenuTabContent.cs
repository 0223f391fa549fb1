/*
 * Journal tab panel that scrolls its list back to the top before the base class opens the panel
 * and sets focus; closing only defers to the base behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class JournalMenuTabContent : InGameMenuTabContent
{
    [SerializeField]
    private JournalContentController _journalContentController;

    [SerializeField]
    private ScrollRect _scrollRect;

    public override void OpenContent()
    {
        _scrollRect.verticalNormalizedPosition = 1;

        base.OpenContent();
    }

    public override void CloseContent()
    {
        base.CloseContent();
    }
}
