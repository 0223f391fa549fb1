/*
 * A map menu list entry that tells the map display to show this entry's island whenever its button
 * becomes selected. Awake turns on the selection event and replaces its listeners with that
 * handler, so selecting the entry with a controller or the mouse both switch the map.
 */
using UnityEngine;
using Doozy.Engine.UI;
using TMPro;

public class MapMenuExpandableListItem : ExpandableListItem
{
    [SerializeField] UIButton _UIbutton;
    [SerializeField] MapView _mapAreasDisplay;
    [SerializeField] MapView.IslandMaps _island;

    protected override void Awake()
    {
        base.Awake();
        _UIbutton.OnSelected.Enabled = true;
        _UIbutton.OnSelected.OnTrigger.Event.RemoveAllListeners();
        _UIbutton.OnSelected.OnTrigger.Event.AddListener(OnButtonSelected);
    }

    void OnButtonSelected()
    {
       _mapAreasDisplay.ShowMap(_island);
    }
}
