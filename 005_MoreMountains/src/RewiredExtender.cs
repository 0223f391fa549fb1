/*
 * Wraps the Rewired player 0 behind static calls for buttons, axes, the mouse and touch. The
 * player is fetched lazily on first use once ReInput is ready, and the controller events are
 * hooked at that same moment. RecievingInput gates only the button and axis reads, which then
 * return false or zero; mouse and touch reads ignore it. When a controller connects, every
 * joystick Rewired knows about is reassigned to player 0 and the optional connect action is
 * invoked.
 */
using Rewired;
using UnityEngine;
using UnityEngine.Events;

public static class RewiredExtender
{
	private static Rewired.Player m_Player;
    public static bool RecievingInput = true;
    /// <summary>
    /// An optional callback run after the joysticks have been reassigned to player 0 when a
    /// controller connects; it may be left null.
    /// </summary>
    public static UnityAction m_controllerConnectedAction = null;

    /// <summary>
    /// Can only fire after Player has subscribed it, and by then m_Player is set. It clears all
    /// joysticks from player 0 and adds back every current joystick, so with two pads connected
    /// player 0 ends up owning both.
    /// </summary>
    static void OnControllerConnected(ControllerStatusChangedEventArgs args) {
        if(args == null){
            Debug.Log("no args");
            return;
        }

		Debug.Log("A controller was connected! Name = " + args.name + " Id = " + args.controllerId + " Type = " + args.controllerType);
		if(Rewired.ReInput.controllers == null){
            Debug.Log("no rewired.controllers");
            return;
        }

        if(Rewired.ReInput.controllers.Joysticks == null){
            Debug.Log("no reinput.controllers.Joysticks");
            return;
        }

        var joysticks = Rewired.ReInput.controllers.Joysticks;

		Debug.Log("clearing & adding " + Rewired.ReInput.controllers.Joysticks.Count + " Joysticks");

        if(m_Player == null){
            Debug.Log("no playa");
            return;
        }

        if(m_Player.controllers == null){
            Debug.Log("no controllers");
            return;
        }

        m_Player.controllers.ClearControllersOfType(ControllerType.Joystick);

        for(int i = 0; i < joysticks.Count; i++){
            var joystick = joysticks[i];
            // The false argument leaves the joystick assigned to any other players as well, so it
            // is not taken away from them.
            m_Player.controllers.AddController(joystick, false);
        }

        if(m_controllerConnectedAction == null){
            Debug.Log("null action not calling");
            return;
        }

        m_controllerConnectedAction();
	}

	static void OnControllerDisconnected(ControllerStatusChangedEventArgs args) {
		Debug.Log("A controller was disconnected! Name = " + args.name + " Id = " + args.controllerId + " Type = " + args.controllerType);
	}

    static void OnControllerPreDisconnect(ControllerStatusChangedEventArgs args) {
		Debug.Log("A controller is being disconnected! Name = " + args.name + " Id = " + args.controllerId + " Type = " + args.controllerType);
	}

    /// <summary>
    /// Returns null until ReInput.isReady is true, so every wrapper that calls through Player needs
    /// Rewired to be initialized first. The three events are subscribed only on the call that first
    /// sets m_Player, which means they are hooked once.
    /// </summary>
    static Rewired.Player Player{
		get{
            if(m_Player == null && ReInput.isReady){
                m_Player = ReInput.players.GetPlayer(0);

                ReInput.ControllerConnectedEvent += OnControllerConnected;
		        ReInput.ControllerDisconnectedEvent += OnControllerDisconnected;
                ReInput.ControllerPreDisconnectEvent += OnControllerPreDisconnect;
            }

			return m_Player;
        }
    }

	static public bool GetAnyMouseButton()
	{
		return Player.controllers.Mouse.GetAnyButton();
	}

	static public bool GetButtonDown(string a_button)
	{
		// Player is read before the gate is checked, so the lazy setup still runs while input is
		// blocked.
		return Player.GetButtonDown(a_button) && RecievingInput;
	}

	static public bool GetButton(string a_button)
	{
		return Player.GetButton(a_button) && RecievingInput;
	}

	static public bool GetButtonUp(string a_button)
	{
		return Player.GetButtonUp(a_button) && RecievingInput;
	}

	/// <summary>
	/// Unlike the button wrappers, the axis wrappers skip the Player call entirely when input is
	/// blocked and return zero.
	/// </summary>
	static public Vector2 GetAxis2D(string a_hAxis, string a_vAxis)
	{
		if(RecievingInput)
			return Player.GetAxis2D(a_hAxis, a_vAxis);
		else
			return Vector2.zero;
	}

	static public float GetAxis(string a_axis)
	{
		if(RecievingInput)
			return Player.GetAxis(a_axis);
		else
			return 0.0f;
	}

	static public float GetAxisRaw(string a_axis)
	{
		if(RecievingInput)
			return Player.GetAxisRaw(a_axis);
		else
			return 0.0f;
	}

	static public Vector2 GetAxis2DPrev(string a_hAxis, string a_vAxis)
	{
		if(RecievingInput)
			return Player.GetAxis2DPrev(a_hAxis, a_vAxis);
		else
			return Vector2.zero;
	}

	/// <summary>
	/// Reads the Rewired mouse directly rather than through Player, so it neither triggers the lazy
	/// setup nor obeys RecievingInput.
	/// </summary>
	static public Vector2 GetMouseScreenPosition()
	{
		return Rewired.ReInput.controllers.Mouse.screenPosition;
	}

	static public Vector2 GetMouseScreenPositionPrev()
	{
		return Rewired.ReInput.controllers.Mouse.screenPositionPrev;
	}

	/// <summary>
	/// Uses the most recent touch if any finger is down and falls back to the mouse otherwise,
	/// which also keeps GetTouchScreenPosition from running with zero touches.
	/// </summary>
	static public Vector2 GetTouchOrMouseScreenPosition()
	{
		if(ReInput.touch.touchCount > 0)
			return GetTouchScreenPosition();
		else
			return GetMouseScreenPosition();
	}

	/// <summary>
	/// Treats the highest-index touch as the most recent. For example, with 3 touches it checks
	/// index 2 for the Began phase.
	/// </summary>
	static public bool GetTouchDown()
	{
		Rewired.ReInput.UnityTouch m_touches = ReInput.touch;

		if(m_touches.touchCount > 0)
			return m_touches.GetTouch(m_touches.touchCount - 1).phase == TouchPhase.Began;
		else
			return false;
	}

	/// <summary>
	/// Returns the phase check for the first touch whose fingerId matches, and false when that
	/// finger is not down.
	/// </summary>
	static public bool GetTouchDown(int a_FingerId)
	{
		Rewired.ReInput.UnityTouch m_touches = ReInput.touch;

		foreach(Touch m_t in m_touches.touches)
		{
			if(m_t.fingerId == a_FingerId)
				return m_t.phase == TouchPhase.Began;
		}

		return false;
	}

	static public bool GetTouchOngoing()
	{
		return ReInput.touch.touchCount > 0;
	}

	static public bool GetTouchOngoing(int a_FingerId)
	{
		Rewired.ReInput.UnityTouch m_touches = ReInput.touch;

		foreach(Touch m_t in m_touches.touches)
		{
			if(m_t.fingerId == a_FingerId)
				return true;
		}

		return false;
	}

	static public bool GetTouchUp()
	{
		Rewired.ReInput.UnityTouch m_touches = ReInput.touch;
		int m_numTouches = m_touches.touchCount;

		if(m_numTouches > 0)
		{
			Touch m_t = m_touches.GetTouch(m_numTouches - 1);
			// Both Canceled and Ended count as the finger being lifted.
			return m_t.phase == TouchPhase.Canceled || m_t.phase == TouchPhase.Ended;
		}
		else
			return false;
	}

	static public bool GetTouchUp(int a_FingerId)
	{
		Rewired.ReInput.UnityTouch m_touches = ReInput.touch;

		foreach(Touch m_t in m_touches.touches)
		{
			if(m_t.fingerId == a_FingerId)
				return m_t.phase == TouchPhase.Canceled || m_t.phase == TouchPhase.Ended;
		}

		return false;
	}

	/// <summary>
	/// Returns -1 when there are no touches, so callers can tell that no finger is down.
	/// </summary>
	static public int GetMostRecentTouchId()
	{
		Rewired.ReInput.UnityTouch m_touches = ReInput.touch;

		if(m_touches.touchCount > 0)
			return ReInput.touch.GetTouch(m_touches.touchCount - 1).fingerId;
		else
			return -1;
	}

	/// <summary>
	/// Requires at least one touch: with a touchCount of 0 it would ask for index -1.
	/// </summary>
	static public Vector2 GetTouchScreenPosition()
	{
		return ReInput.touch.GetTouch(ReInput.touch.touchCount - 1).position;
	}

	/// <summary>
	/// Returns Vector2.zero when the finger is not found, which cannot be told apart from a touch
	/// at the screen origin.
	/// </summary>
	static public Vector2 GetTouchScreenPosition(int a_FingerId)
	{
		Rewired.ReInput.UnityTouch m_touches = ReInput.touch;

		foreach(Touch m_t in m_touches.touches)
		{
			if(m_t.fingerId == a_FingerId)
				return m_t.position;
		}

		return Vector2.zero;
	}
}
