using Doozy.Engine.UI;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Job 24: the player walks into a cutscene trigger, the cutscene manager plays the timeline registered for its id;
/// the timeline's signals start the cutscene (input in cutscene mode, HUD hidden) and end it (story flag set,
/// checkpoint taken, game saved).
/// </summary>
public class CutsceneTests : LevelTestBase
{
	private PlayableDirector m_Timeline;
	private DogFoundCutscene m_Helper;
	private GameObject m_Trigger;

	public CutsceneTests()
	{
		HUDController hud = HUDController.Instance;
		hud.PlayerHUD = Child(hud.gameObject, "PlayerHUD").AddComponent<UIView>();
		DialogHud.Add(hud);

		System.Action<Scene> populate = UnityHost.PopulateScene;
		UnityHost.PopulateScene = scene =>
		{
			populate(scene);
			if (scene.name != Area1) return;
			Create<CutScenesManager>("CutScenesManager");
			GameObject.Find("Player").AddComponent<Rigidbody2D>();
			m_Timeline = Create<PlayableDirector>("DogFoundTimeline");
			CutSceneHandleRegister handle = m_Timeline.gameObject.AddComponent<CutSceneHandleRegister>();
			SetField(handle, "_id", CutScenesID.DogFound);
			SetField(handle, "_timeline", m_Timeline);
			m_Helper = m_Timeline.gameObject.AddComponent<DogFoundCutscene>();
			SetField(m_Helper, "_cutsceneID", CutScenesID.DogFound);
			SetField(m_Helper, "_SaveAtCutsceneEnd", true);
			SetField(m_Helper, "_checkpointName", "CP_Bridge");
			m_Trigger = new GameObject("DogFoundTrigger");
			m_Trigger.transform.position = new Vector3(10f, 0f, 0f);
			SetField(m_Trigger.AddComponent<CutSceneTrigger>(), "cutsceneID", CutScenesID.DogFound);
			BoxCollider2D zone = m_Trigger.AddComponent<BoxCollider2D>();
			zone.size = new Vector2(2f, 1000f);
			zone.isTrigger = true;
		};
	}

	[Fact]
	public void TriggerPlaysTheTimelineOfItsId_TheTimelineEndSetsTheStoryFlagAndSaves()
	{
		PlayLevel(() => m_Game.NewGame());
		int played = 0;
		m_Timeline.played += d => played++;

		Player.transform.position = new Vector3(10f, Player.transform.position.y, 0f);
		UnityHost.RunFrames(3);
		Assert.Equal(1, played);
		Assert.False(m_Trigger.activeSelf);

		// the timeline's start and end signals
		m_Helper.StartCutscene();
		Assert.True(BGInputManager.Instance.IsCutsceneMode);
		Assert.True(HUDController.Instance.PlayerHUD.IsHidden);
		m_Helper.EndCutscene();
		Assert.False(BGInputManager.Instance.IsCutsceneMode);
		Assert.True(m_Game.Flowchart.GetBooleanVariable("isDogBack"));
		Assert.Equal("CP_Bridge", m_Game.SavedCheckpointName);
		Assert.Empty(UnityHost.Exceptions);

		// an id no timeline registered for plays nothing and says so
		Singleton<CutScenesManager>.Instance.PlayCutscene(CutScenesID.BossWormEnd);
		Assert.Contains(UnityHost.Logs, l => l.Type == LogType.Error && l.Message.Contains("BossWormEnd"));
		Assert.Equal(1, played);
	}
}
