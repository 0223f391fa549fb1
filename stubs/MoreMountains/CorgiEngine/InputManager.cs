// Stand-in for Corgi Engine InputManager (game's modified kit): the buttons and axes the character abilities read.
// No input device exists here (the game's Rewired stand-in has no controller), so buttons and axes change only when
// code sets them (button.State.ChangeState, SetHorizontalMovement, SetVerticalMovement); after the frame's abilities ran, Down becomes Pressed and Up
// becomes Off.
using System.Collections.Generic;
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	public class InputManager : Singleton<InputManager>
	{
		public bool InputDetectionActive = true;
		public string PlayerID = "Player1";
		public Vector2 Threshold = new Vector2(0.1f, 0.4f);

		public MMInput.IMButton JumpButton { get; protected set; }
		public MMInput.IMButton RunButton { get; protected set; }
		public MMInput.IMButton DashButton { get; protected set; }
		public MMInput.IMButton RollButton { get; protected set; }
		public MMInput.IMButton MegastompButton { get; protected set; }
		public MMInput.IMButton ShootButton { get; protected set; }
		public MMInput.IMButton ReloadButton { get; protected set; }
		public MMInput.IMButton InteractButton { get; protected set; }
		public MMInput.IMButton ClimbingButton { get; protected set; }
		public MMInput.IMButton LightAbilityButton { get; protected set; }
		public MMInput.IMButton TimeFreezeButton { get; protected set; }
		public MMInput.IMButton PauseButton { get; protected set; }
		public MMInput.IMButton InGameMenuButton { get; protected set; }
		public MMInput.IMButton MinimapButton { get; protected set; }
		public MMInput.IMButton HintButton { get; protected set; }
		public MMInput.IMButton WhiteboxButton { get; protected set; }
		public MMInput.IMButton GodModeButton { get; protected set; }
		public MMInput.IMButton DebugMovingButton { get; protected set; }

		/// the state of the climbing button (game addition)
		public MMInput.ButtonStates ClimbingButtonState { get { return ClimbingButton.State.CurrentState; } }
		public Vector2 PrimaryMovement { get { return _primaryMovement; } }

		protected List<MMInput.IMButton> ButtonList;
		protected Vector2 _primaryMovement = Vector2.zero;

		protected override void Awake()
		{
			base.Awake();
			InitializeButtons();
		}

		protected virtual void InitializeButtons()
		{
			ButtonList = new List<MMInput.IMButton>();
			ButtonList.Add(JumpButton = NewButton("Jump"));
			ButtonList.Add(RunButton = NewButton("Run"));
			ButtonList.Add(DashButton = NewButton("Dash"));
			ButtonList.Add(RollButton = NewButton("Roll"));
			ButtonList.Add(MegastompButton = NewButton("Megastomp"));
			ButtonList.Add(ShootButton = NewButton("Shoot"));
			ButtonList.Add(ReloadButton = NewButton("Reload"));
			ButtonList.Add(InteractButton = NewButton("Interact"));
			ButtonList.Add(ClimbingButton = NewButton("Climbing"));
			ButtonList.Add(LightAbilityButton = NewButton("LightAbility"));
			ButtonList.Add(TimeFreezeButton = NewButton("TimeFreeze"));
			ButtonList.Add(PauseButton = NewButton("Pause"));
			ButtonList.Add(InGameMenuButton = NewButton("InGameMenu"));
			ButtonList.Add(MinimapButton = NewButton("Minimap"));
			ButtonList.Add(HintButton = NewButton("Hint"));
			ButtonList.Add(WhiteboxButton = NewButton("Whitebox"));
			ButtonList.Add(GodModeButton = NewButton("GodMode"));
			ButtonList.Add(DebugMovingButton = NewButton("DebugMoving"));
		}

		protected virtual MMInput.IMButton NewButton(string buttonID)
		{
			return new MMInput.IMButton(PlayerID, buttonID);
		}

		protected virtual void LateUpdate()
		{
			ProcessButtonStates();
		}

		/// a button that went down becomes pressed, and one that went up becomes off (BGCharacter calls this after its
		/// abilities ran; LateUpdate does it too), so the Down/Up state lasts for the frame it was set in
		public virtual void ProcessButtonStates()
		{
			if (ButtonList == null) { return; }
			foreach (MMInput.IMButton button in ButtonList)
			{
				if (button.State.CurrentState == MMInput.ButtonStates.ButtonDown)
				{
					button.State.ChangeState(MMInput.ButtonStates.ButtonPressed);
				}
				else if (button.State.CurrentState == MMInput.ButtonStates.ButtonUp)
				{
					button.State.ChangeState(MMInput.ButtonStates.Off);
				}
			}
		}

		public virtual void SetHorizontalMovement(float horizontalInput)
		{
			if (InputDetectionActive) { _primaryMovement.x = horizontalInput; }
		}

		public virtual void SetVerticalMovement(float verticalInput)
		{
			if (InputDetectionActive) { _primaryMovement.y = verticalInput; }
		}
	}
}
