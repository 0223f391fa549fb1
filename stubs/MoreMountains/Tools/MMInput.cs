// Stand-in for MoreMountains Tools' MMInput: button states and the IMButton an input manager keeps per button.
namespace MoreMountains.Tools
{
	public static class MMInput
	{
		public enum ButtonStates { Off, ButtonDown, ButtonPressed, ButtonUp }

		/// <summary>One input button: the input manager moves its state machine Off → ButtonDown → ButtonPressed → ButtonUp → Off.</summary>
		public class IMButton
		{
			public MMStateMachine<ButtonStates> State { get; protected set; }

			public IMButton(string playerID, string buttonID)
			{
				State = new MMStateMachine<ButtonStates>(null, false);
				State.ChangeState(ButtonStates.Off);
			}
		}
	}
}
