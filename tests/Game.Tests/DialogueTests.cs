using System.Collections.Generic;
using Fungus;
using JALVIBEX.ConsoleManagers;
using JALVIBEX.ConsoleManagers.Achievements;
using JALVIBEX.ConsoleManagers.User;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The HUD's dialogue parts (bubbles, their writers and continue icons), as the boot scene's HUD holds them.</summary>
public static class DialogHud
{
	public static void Add(HUDController hud)
	{
		foreach (string bubble in new[] { "NPCDialogBubble", "SayDialogBubble", "CutSceneDialogBubble" })
		{
			GameObject go = new GameObject(bubble);
			go.transform.SetParent(hud.transform);
			go.AddComponent<Canvas>();
			go.AddComponent<DialogInput>();
			typeof(HUDController).GetField(bubble).SetValue(hud, go);
		}
		hud.NPCDialogBubbleWriter = hud.NPCDialogBubble.AddComponent<Writer>();
		hud.SayDialogWriter = hud.SayDialogBubble.AddComponent<Writer>();
		hud.CutSceneDialogWriter = hud.CutSceneDialogBubble.AddComponent<Writer>();
		hud.NPCContinueAnimator = hud.NPCDialogBubble.AddComponent<ImageCanvasAnimator>();
		hud.SayContinueAnimator = hud.SayDialogBubble.AddComponent<ImageCanvasAnimator>();
		hud.CutSceneContinueAnimator = hud.CutSceneDialogBubble.AddComponent<ImageCanvasAnimator>();
	}
}

/// <summary>
/// Job 25: the player talks to an animal with the interact button (BGCharacterButtonActivation → FungusInteractable):
/// the Flowchart runs the animal's block; when it ends the dialogue closes and the animal is petted
/// (GameManager.AnimalsPetCounter + 1, PET_* achievements).
/// </summary>
public class DialogueTests : LevelTestBase
{
	private FungusInteractable m_Dog;
	private InputManager m_Input;

	public DialogueTests()
	{
		UnityHost.IsEditor = true;
		CreateRoot();
		Create<ConsoleUserManager>();
		Create<AchievementsManager>();
		DialogHud.Add(HUDController.Instance);

		System.Action<Scene> populate = UnityHost.PopulateScene;
		UnityHost.PopulateScene = scene =>
		{
			populate(scene);
			if (scene.name != Area1) return;
			m_Input = Create<InputManager>("InputManager");
			GameObject player = GameObject.Find("Player");
			player.AddComponent<Rigidbody2D>();
			player.AddComponent<BGCharacterButtonActivation>();
			player.AddComponent<BGCharacterHorizontalMovement>();
			GameObject floor = new GameObject("Floor");
			floor.layer = LayerMask.NameToLayer("Platforms");
			floor.transform.position = new Vector3(0f, -1f, 0f);
			floor.AddComponent<BoxCollider2D>().size = new Vector2(100f, 1f);
			player.GetComponent<BGCorgiController>().PlatformMask = 1 << floor.layer;
			player.GetComponent<BGCharacter>().PlayerID = m_Input.PlayerID;

			// the animal's dialogue block: the dialogue ends (and the animal is petted) when it finishes
			GameObject.Find("Flowchart").AddComponent<Block>().BlockName = "Dog";

			m_Dog = Create<FungusInteractable>("Dog");
			m_Dog.transform.position = new Vector3(10f, 0f, 0f);
			m_Dog.FungusBlockId = "Dog";
			m_Dog.ShowPromptWhenColliding = false;
			BoxCollider2D zone = m_Dog.gameObject.AddComponent<BoxCollider2D>();
			zone.size = new Vector2(2f, 1000f);
			zone.isTrigger = true;
			PetAnimal pet = m_Dog.gameObject.AddComponent<PetAnimal>();
			pet.HeartParticles = new GameObject("Hearts");
			pet.PettedIndicator = new GameObject("Petted").AddComponent<SpriteRenderer>();
			pet.PettedIndicator.gameObject.SetActive(false);
			m_Dog.EventOnActivation.StandInAddPersistentListener(pet, pet.SetPetAnimal);
			m_Dog.EventOnDialogFinished.StandInAddPersistentListener(pet, pet.StopPetAnimal);
			m_Dog.EventOnDialogFinished.StandInAddPersistentListener(pet, pet.SetPetted);
		};
	}

	private void PressInteract()
	{
		m_Input.InteractButton.State.ChangeState(MMInput.ButtonStates.ButtonDown);
		UnityHost.Step();
		m_Input.InteractButton.State.ChangeState(MMInput.ButtonStates.Off);
	}

	[Fact]
	public void InteractingWithAnAnimal_RunsItsBlock_ThenPetsIt()
	{
		PlayLevel(() => m_Game.NewGame());
		int petted = m_Game.AnimalsPetCounter;

		PressInteract();
		Assert.False(m_Dog.IsDialogDisplayed);
		Player.transform.position = new Vector3(10f, Player.transform.position.y, 0f);
		UnityHost.RunFrames(3);
		PressInteract();
		UnityHost.RunFrames(60);

		Assert.False(m_Dog.IsDialogDisplayed);
		Assert.True(m_Dog.Enabled);
		Assert.Equal(petted + 1, m_Game.AnimalsPetCounter);
		Assert.Equal(1, ConsolePlayerPrefs.GetInt("Achievement_" + YesterMorrowAchievements.PET_PAL.m_ID));
		Assert.Empty(UnityHost.Exceptions);
	}

	[Fact]
	public void TalkingToAnNPCWithoutASpriteRenderer_TurnsThePlayerToIt()
	{
		// an animated NPC (an Animator, no SpriteRenderer) that turns to the player when the dialogue starts
		System.Action<Scene> populate = UnityHost.PopulateScene;
		UnityHost.PopulateScene = scene =>
		{
			populate(scene);
			if (scene.name != Area1) return;
			m_Dog.IsNPC = true;
			m_Dog.gameObject.AddComponent<Animator>();
		};
		PlayLevel(() => m_Game.NewGame());
		int petted = m_Game.AnimalsPetCounter;

		// the player stands right of the NPC, facing away from it
		Player.transform.position = new Vector3(10.5f, Player.transform.position.y, 0f);
		UnityHost.RunFrames(3);
		Assert.True(Player.IsFacingRight);
		PressInteract();
		UnityHost.RunFrames(60);

		Assert.False(Player.IsFacingRight);
		Assert.False(m_Dog.IsDialogDisplayed);
		Assert.Equal(petted + 1, m_Game.AnimalsPetCounter);
		Assert.Empty(UnityHost.Exceptions);
	}

	/// <summary>A story script lights a lamp and later puts it out: the lamp's own light fades along with its sprite.</summary>
	[Fact]
	public void AScriptTurnsALampOnThenOff_ItsLightFadesOutWithTheSprite()
	{
		PlayLevel(() => m_Game.NewGame());
		CommonFunctions common = Create<CommonFunctions>("CommonFunctions");
		SpriteRenderer lamp = Create<SpriteRenderer>("Lamp");
		lamp.color = new Color(1f, 1f, 1f, 0f);
		Light2D light = Create<Light2D>("LampLight");
		light.transform.SetParent(lamp.transform);
		light.gameObject.AddComponent<LightColorAnimation>().IsAnimatingColors = false;
		UnityHost.Step();

		common.TurnLightOn(lamp.gameObject);
		UnityHost.RunFrames(60);
		Assert.Equal(1f, lamp.color.a);
		Assert.InRange(light.intensity, 0.9f, 1f);

		common.TurnLightOff(lamp.gameObject);
		UnityHost.RunFrames(60);
		Assert.Equal(0f, lamp.color.a);
		Assert.InRange(light.intensity, 0f, 0.1f);
		Assert.Empty(UnityHost.Exceptions);
	}
}
