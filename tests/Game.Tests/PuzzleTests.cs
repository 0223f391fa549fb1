using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Job 13 (switches, doors and puzzles): a lever beside the player opens a lockable door; both keep their
/// state in the save.
/// </summary>
public class PuzzleTests : PlayerLevelTestBase
{
	private Lever m_Lever;
	private DoorLockable m_Door;

	/// The level with the player able to use interaction zones, a lever where the player stands and a door
	/// further on; each carries a UniqueId whose state event points at it, as the scene wires them.
	private void CreatePuzzleLevel()
	{
		CreateLevel();
		m_Player.gameObject.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
		m_Player.gameObject.AddComponent<BGCharacterButtonActivation>();
		m_Player.CacheAbilities();
		m_Player.SetInputManager();
		// what the level's start sequence sets
		BGLevelManager.Instance.IsLevelStarted = true;
		UnityHost.Build(() =>
		{
			HUDController.Instance._promptObject = CreatePrompt();
			GameObject door = new GameObject("Door");
			door.transform.position = new Vector3(4f, 0f, 0f);
			door.AddComponent<BoxCollider2D>();
			door.AddComponent<SpriteRenderer>();
			m_Door = door.AddComponent<DoorLockable>();
			Saved(door, "door-guid", m_Door);

			GameObject lever = new GameObject("Lever");
			lever.transform.position = new Vector3(0.5f, 0f, 0f);
			lever.AddComponent<BoxCollider2D>().isTrigger = true;
			m_Lever = lever.AddComponent<Lever>();
			m_Lever.EventOnActivation = new UnityEvent();
			m_Lever.EventOnActivation.StandInAddPersistentListener(m_Door, m_Door.Unlock);
			m_Lever.EventOnInactivation = new UnityEvent();
			m_Lever.EventOnInactivation.StandInAddPersistentListener(m_Door, m_Door.Lock);
			Saved(lever, "lever-guid", m_Lever);
		});
		UnityHost.RunFrames(20);
	}

	/// The HUD's prompt, as its prefab holds it (the text sits in a container that hides with it).
	public static PromptObject CreatePrompt()
	{
		PromptObject prompt = new GameObject("Prompt").AddComponent<PromptObject>();
		prompt.CanvasGroup = prompt.gameObject.AddComponent<CanvasGroup>();
		GameObject Part(string name, Transform parent)
		{
			GameObject part = new GameObject(name);
			part.transform.SetParent(parent);
			return part;
		}
		prompt.Icon = Part("Icon", prompt.transform);
		prompt.Icon.AddComponent<Image>();
		prompt.Background = Part("Background", prompt.transform);
		prompt.Button1 = Part("Button1", prompt.transform);
		prompt.Button2 = Part("Button2", prompt.transform);
		prompt.PromptText = Part("Text", Part("TextContainer", prompt.transform).transform);
		prompt.IconCounterText = Part("Counter", prompt.transform);
		prompt.IconCounterText.AddComponent<Text>();
		return prompt;
	}

	private static void Saved(GameObject go, string guid, Lever target)
	{
		UniqueId id = go.AddComponent<UniqueId>();
		id.uniqueId = guid;
		id.GameStateEvent = new UnityEvent();
		id.GameStateEvent.StandInAddPersistentListener(target, target.InitState);
	}

	private void PressInteract()
	{
		m_Input.InteractButton.State.ChangeState(MMInput.ButtonStates.ButtonDown);
		UnityHost.Step();
		m_Input.InteractButton.State.ChangeState(MMInput.ButtonStates.Off);
		UnityHost.Step();
	}

	[Fact]
	public void LeverOpensTheDoor_AndTheSaveKeepsBoth()
	{
		CreatePuzzleLevel();
		Collider2D doorCollider = m_Door.GetComponent<Collider2D>();
		Assert.True(doorCollider.enabled);
		// standing at the lever shows the interaction prompt
		Assert.Equal(1f, HUDController.Instance._promptObject.CanvasGroup.alpha);

		PressInteract();
		Assert.Equal(Lever.States.TurnedOn, m_Lever.State);
		Assert.False(doorCollider.enabled);

		SaveLoad.SaveGame(true);
		PressInteract();
		Assert.Equal(Lever.States.TurnedOff, m_Lever.State);
		Assert.True(doorCollider.enabled);

		// loading the level's saved objects turns both back on (state saved as an int, applied through InitState)
		SaveLoad.LoadGame();
		Assert.Equal(Lever.States.TurnedOn, m_Lever.State);
		Assert.Equal(DoorLockable.States.TurnedOn, m_Door.State);
		Assert.False(doorCollider.enabled);
		Assert.Empty(UnityHost.Exceptions);
	}
}
