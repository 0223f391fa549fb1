using UnityEngine;

namespace JALVIBEX.UI {
  //------------------------------------------------------------------------/
  // CLASS: rentaTroControl
  //------------------------------------------------------------------------/
  /// <summary>
  /// Base rentaTro Controller class. We create one of this types for any cool
  /// Unity UI component we want to interface with: scroll, slider, toggle, etc...
  /// </summary>
  public abstract class rentaTroControl : MonoBehaviour {
    //------------------------------------------------------------------------/
    // Methods
    //------------------------------------------------------------------------/
    public abstract void SendInputAction(UIInputAction a_Action);
  }   // class rentaTroControl
}     // namespace JALVIBEX.UI
