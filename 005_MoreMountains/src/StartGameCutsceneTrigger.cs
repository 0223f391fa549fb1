/*
 * Waits for Corgi's LevelLoadedAndPlaying event and then activates the assigned cutscene trigger
 * object. It listens only while this component is enabled.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

public class StartGameCutsceneTrigger : MonoBehaviour,
	MMEventListener<CorgiEngineEvent>
{
	public GameObject cutsceneTrigger;

	protected void OnEnable()
	{
		EventRegister.MMEventStartListening<CorgiEngineEvent>(this);
	}

	protected void OnDisable()
	{
		 EventRegister.MMEventStopListening<CorgiEngineEvent>(this);
	}

	public void OnMMEvent(CorgiEngineEvent corgiEngineEvent)
	{
		if (corgiEngineEvent.EventType == CorgiEngineEventTypes.LevelLoadedAndPlaying)
		{
			if (this.gameObject.activeSelf == true)
			{
				cutsceneTrigger.SetActive(true);
			}
		}
	}
}
