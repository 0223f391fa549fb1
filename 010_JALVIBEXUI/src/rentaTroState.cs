using UnityEngine;

namespace JALVIBEX.UI {
  //------------------------------------------------------------------------/
  // ENUMS
  //------------------------------------------------------------------------/
  /// <summary> Representing all UI state enumeration </summary>
	public enum rentaTroState : int {
    /// <summary>
    /// OPEN is 0, so an unset state field starts open.
    /// </summary>
    OPEN, CLOSED, TRANSITION
  };	
}     // namespace JALVIBEX.UI
