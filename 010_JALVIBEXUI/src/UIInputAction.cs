using UnityEngine;

namespace JALVIBEX.UI {
  //------------------------------------------------------------------------/
  // ENUMS
  //------------------------------------------------------------------------/
  /// <summary> Global UI input action to be used throughout any UI System </summary>
	public enum UIInputAction : int {
    /// <summary>
    /// Unity serializes these as numbers; add new values only at the end.
    /// </summary>
    LEFT, RIGHT, UP, DOWN, CONFIRM, CANCEL,
    SELECT, DESELECT, TAB_LEFT, TAB_RIGHT
  };	
}     // namespace JALVIBEX.UI
