// Stand-in for Corgi Engine LevelManager (game's modified kit): holds the players and the current checkpoint, kills
// the player and respawns it at the checkpoint, raising the CorgiEngineEvents the game listens to.
using System.Collections;
using System.Collections.Generic;
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	public class LevelManager : Singleton<LevelManager>
	{
		public enum LevelType { Menu, Level, Boss, Cutscene }

		public LevelType TypeOfScene = LevelType.Level;
		/// players instantiated on Awake; when empty, SceneCharacters are used
		public BGCharacter[] PlayerPrefabs;
		public List<BGCharacter> SceneCharacters = new List<BGCharacter>();
		public CheckPoint DebugSpawn;
		public float RespawnDelay = 2f;

		public List<BGCharacter> Players { get; protected set; }
		public CheckPoint CurrentCheckPoint { get; protected set; }
		public List<CheckPoint> Checkpoints { get; protected set; }

		protected override void Awake()
		{
			base.Awake();
			InstantiatePlayableCharacters();
		}

		protected virtual void InstantiatePlayableCharacters()
		{
			Players = new List<BGCharacter>();
			if (PlayerPrefabs != null && PlayerPrefabs.Length > 0)
			{
				foreach (BGCharacter playerPrefab in PlayerPrefabs)
				{
					if (playerPrefab == null) { continue; }
					BGCharacter newPlayer = Instantiate(playerPrefab, transform.position, Quaternion.identity);
					newPlayer.name = playerPrefab.name;
					Players.Add(newPlayer);
				}
				return;
			}
			foreach (BGCharacter character in SceneCharacters)
			{
				if (character != null) { Players.Add(character); }
			}
		}

		/// the leftmost checkpoint is the current one; spawns the player at the debug spawn or there, then raises LevelStart
		protected virtual void Start()
		{
			Checkpoints = new List<CheckPoint>(FindObjectsOfType<CheckPoint>());
			CheckpointAssignment();
			CurrentCheckPoint = Checkpoints.Count > 0 ? Checkpoints[0] : null;
			if (Players.Count > 0)
			{
				if (DebugSpawn != null) { DebugSpawn.SpawnPlayer(Players[0]); }
				else if (CurrentCheckPoint != null) { CurrentCheckPoint.SpawnPlayer(Players[0]); }
			}
			MMEventManager.TriggerEvent(new CorgiEngineEvent(CorgiEngineEventTypes.LevelStart));
		}

		/// each respawnable object goes to the nearest checkpoint on its left, as Corgi does
		protected virtual void CheckpointAssignment()
		{
			Checkpoints.Sort((a, b) => a.transform.position.x.CompareTo(b.transform.position.x));
			foreach (MonoBehaviour behaviour in FindObjectsOfType<MonoBehaviour>())
			{
				if (!(behaviour is Respawnable listener)) { continue; }
				for (int i = Checkpoints.Count - 1; i >= 0; i--)
				{
					if (behaviour.transform.position.x < Checkpoints[i].transform.position.x) { continue; }
					Checkpoints[i].AssignObjectToCheckPoint(listener);
					break;
				}
			}
		}

		public virtual void SetCurrentCheckpoint(CheckPoint newCheckPoint)
		{
			CurrentCheckPoint = newCheckPoint;
		}

		/// kills the player and raises PlayerDeath; the game's BGLevelManager then runs SoloModeRestart
		public virtual void KillPlayer(Character player, string killerName = "", bool ignoreInvulnerability = false)
		{
			if (player == null) { return; }
			Health characterHealth = player.GetComponent<Health>();
			if (characterHealth == null) { return; }
			if (characterHealth.Invulnerable && !ignoreInvulnerability && characterHealth.CurrentHealth > 0) { return; }
			if (!string.IsNullOrEmpty(killerName)) { Debug.Log("Player killed by " + killerName); }
			characterHealth.Kill();
			MMEventManager.TriggerEvent(new CorgiEngineEvent(CorgiEngineEventTypes.PlayerDeath));
		}

		/// waits RespawnDelay, respawns the player at the current checkpoint and raises Respawn
		public virtual IEnumerator SoloModeRestart()
		{
			if (Players == null || Players.Count == 0) { yield break; }
			yield return new WaitForSeconds(RespawnDelay);
			if (CurrentCheckPoint != null) { CurrentCheckPoint.SpawnPlayer(Players[0]); }
			MMEventManager.TriggerEvent(new CorgiEngineEvent(CorgiEngineEventTypes.Respawn));
		}

		public virtual void FreezeCharacters()
		{
			foreach (Character player in Players) { player.Freeze(); }
		}

		public virtual void UnFreezeCharacters()
		{
			foreach (Character player in Players) { player.UnFreeze(); }
		}

		/// ends the level and loads the named scene through the game's loading screen
		public virtual void GotoLevel(string levelName)
		{
			MMEventManager.TriggerEvent(new CorgiEngineEvent(CorgiEngineEventTypes.LevelEnd));
			LoadingSceneManager.LoadScene(levelName);
		}
	}
}
