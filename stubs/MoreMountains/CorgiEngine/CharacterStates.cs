// Stand-in for Corgi Engine CharacterStates (game's modified kit): the movement and condition state enums.
namespace MoreMountains.CorgiEngine
{
	public class CharacterStates
	{
		public enum CharacterConditions
		{
			Normal,
			ControlledMovement,
			Frozen,
			Paused,
			Dead
		}

		public enum MovementStates
		{
			Null,
			Idle,
			Walking,
			Falling,
			Running,
			Crouching,
			Dashing,
			WallClinging,
			Jetpacking,
			Gripping,
			Jumping,
			Pushing,
			WallJumping,
			LadderClimbing,
			SwimmingIdle,
			Swimming,
			Gliding,
			Flying,
			Rolling,
			Megastomping,
			RopeClimbing,
			DebugMoving,
			Catched,
			PrepareJumping
		}
	}
}
