using MoreMountains.CorgiEngine;
using UnityEngine;
using Xunit;

/// <summary>
/// Job 11 (traversal objects): a disappearing block under the player; a wind zone.
/// </summary>
public class MovingPlatformTests : PlayerLevelTestBase
{
	/// A block as its prefab holds it: a solid platform collider first, a trigger just above it that feels who
	/// stands there, a sprite, and an animator whose controller has the 1 s "Disappearing" clip.
	private BlockDisappearing CreateBlock(Vector3 position)
	{
		BlockDisappearing block = null;
		UnityHost.Build(() =>
		{
			GameObject go = new GameObject("BlockDisappearing");
			go.layer = LayerMask.NameToLayer("Platforms");
			go.transform.position = position;
			go.AddComponent<BoxCollider2D>().size = new Vector2(2f, 0.5f);
			BoxCollider2D feet = go.AddComponent<BoxCollider2D>();
			feet.isTrigger = true;
			feet.size = new Vector2(2f, 0.7f);
			go.AddComponent<SpriteRenderer>();
			RuntimeAnimatorController controller = new RuntimeAnimatorController();
			controller.StandInAnimationClips.Add(new AnimationClip { name = "Disappearing", length = 1f });
			go.AddComponent<Animator>().runtimeAnimatorController = controller;
			block = go.AddComponent<BlockDisappearing>();
		});
		return block;
	}

	[Fact]
	public void BlockDisappearsUnderThePlayer_ThenReappears()
	{
		CreateLevel();
		// the project's physics: the player stands on the block's solid collider, not on its trigger
		Physics2D.queriesHitTriggers = false;
		// a Corgi character moves with a kinematic body, which is what lets triggers feel it
		m_Player.gameObject.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
		BlockDisappearing block = CreateBlock(new Vector3(5f, 2f, 0f));
		Collider2D solid = block.GetComponent<Collider2D>();
		m_Player.transform.position = new Vector3(5f, 3f, 0f);

		Assert.True(UnityHost.RunUntil(() => block.State != null && block.State.CurrentState == BlockDisappearing.States.Disappearing, 60));
		Assert.True(m_Controller.State.IsGrounded);
		Assert.Equal(2.75f, m_Player.transform.position.y, 1);
		float start = Time.time;

		// after the clip's length (less 0.05) the block is gone and the player drops to the floor below
		Assert.True(UnityHost.RunUntil(() => !solid.enabled, 120));
		Assert.InRange(Time.time - start, 0.85f, 1.05f);
		Assert.False(block.GetComponent<SpriteRenderer>().enabled);
		Assert.True(UnityHost.RunUntil(() => m_Player.transform.position.y < 0.1f, 120));

		// TimeToReappear (1 s) later it is back, whole
		Assert.True(UnityHost.RunUntil(() => solid.enabled, 120));
		Assert.Equal(BlockDisappearing.States.Active, block.State.CurrentState);
		Assert.True(block.GetComponent<SpriteRenderer>().enabled);
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void WindFromTheRight_PushesOnlyAControllerAffectedByWind()
	{
		CreateLevel();
		m_Player.gameObject.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
		m_Controller.IsAffectedByWind = false;
		UnityHost.Build(() =>
		{
			GameObject zone = new GameObject("Wind");
			BoxCollider2D area = zone.AddComponent<BoxCollider2D>();
			area.isTrigger = true;
			area.size = new Vector2(4f, 2f);
			zone.AddComponent<Wind>().Force = 2f;
		});
		// the player stands in the middle of a 4-wide zone blowing from the right
		UnityHost.RunFrames(30);
		Assert.Equal(0f, m_Player.transform.position.x, 3);
		Assert.False(m_Player.IsInWind);

		m_Controller.IsAffectedByWind = true;
		UnityHost.RunFrames(30);
		Assert.True(m_Player.IsInWind);
		Assert.True(m_Player.transform.position.x < -0.2f);
		Assert.Empty(UnityHost.Exceptions);
	}
}
