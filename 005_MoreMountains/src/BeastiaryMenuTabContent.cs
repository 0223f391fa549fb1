/*
 * A bestiary menu tab that resets its scroll view to the top every time the tab opens, then runs
 * the base open logic.
 */
using Assets.SimpleLocalization;
using UnityEngine;
using UnityEngine.UI;

public class BeastiaryMenuTabContent : InGameMenuTabContent
{
    [SerializeField] private BeastiaryContentController _encyclopediaContent;
    [SerializeField] private ScrollRect _scrollRect;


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
