using UnityEngine;

namespace JALVIBEX.UI {
  //------------------------------------------------------------------------/
  // CLASS: jalvibexBaseUI
  //------------------------------------------------------------------------/
  /// <summary>
  /// Base rentaTro. There's your UI interface class.
  /// </summary>
  public abstract class jalvibexBaseUI : MonoBehaviour {
    //------------------------------------------------------------------------/
    // Declarations
    //------------------------------------------------------------------------/
    [Header("Base UI Setup")] 
    [SerializeField] 
    [Tooltip("Basic rate at which we receive and process input, if 0 we process non-stop it'll be too fast")]
    protected float m_InputDelayRate = 0.2f;
	
    /// <summary>
    /// Adjust this setting as UI only process input when in OPEN state
    /// </summary>
    [SerializeField]
    [Tooltip("Adjust this setting as UI only process input when in OPEN state")] 
    protected rentaTroState m_UIState;

    /// <summary>
    /// Negative means no throttle is active; otherwise it holds the Time.time of the last processed
    /// action.
    /// </summary>
    private float m_LastInputReceivedTime = -1;
    
    //------------------------------------------------------------------------/
    // Methods
    //------------------------------------------------------------------------/
    /// <summary>
    /// Called from outside to send Input action, rate is internally managed
    /// so don't worry about overflowing it.<p/>
    /// Only if we are the open state will we respond to it
    /// </summary>
    /// <param name="a_Action"></param>
    public void SendInputAction(UIInputAction a_Action) {
      if (m_UIState == rentaTroState.OPEN) {
        // Unlock once more than m_InputDelayRate seconds have passed. With 0.2: accepted at 1.0,
        // dropped at 1.1, accepted at 1.25.
        if (m_LastInputReceivedTime >= 0
         && Time.time - m_LastInputReceivedTime > m_InputDelayRate) {
           m_LastInputReceivedTime = -1;
        }
        // Locked actions are dropped, not queued. Even with a rate of 0, repeats in one frame are
        // dropped, since Time.time stays fixed within a frame.
        if (m_LastInputReceivedTime < 0) {
          OnInputActionReceived(a_Action);
          m_LastInputReceivedTime = Time.time;
        }
      }
    }
    
    public abstract void OpenCloseUI(bool a_Open);

    protected abstract void OnInputActionReceived(UIInputAction a_Action);

  }   // class jalvibexBaseUI
}     // namespace JALVIBEX.UI
