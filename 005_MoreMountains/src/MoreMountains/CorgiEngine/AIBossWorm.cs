/*
 * Drives a segmented worm boss that crawls along spline paths through a staged fight. Each round
 * picks a shuffled spline, spaces the segment followers along it in Reset, and the AI brain moves
 * it into states such as "Patrol", "Hit" and "CutSceneWait". A hit on a segment touching a
 * "Hazard" collider removes one health point and gives the player a crystal. Restart then moves
 * the Stage forward from the remaining health: crawling, then wall destruction, then crawling past
 * the destroyed walls, then bombing. The last hit starts the defeat cutscene, and the cutscene
 * callbacks drive the exit path.
 */
using JALVIBEX.ConsoleManagers.Achievements;
using MoreMountains.Tools;
using Pixelplacement;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;

namespace MoreMountains.CorgiEngine
{
	/// <summary>
	/// Listens for engine events so that a player death restarts the current round. Every path,
	/// wall and sound field is assigned in the scene.
	/// </summary>
	public class AIBossWorm : MonoBehaviour, MMEventListener<CorgiEngineEvent>
	{
		public float BlobsOffset = 0.01f;
		public float HeadBlobOffset = 0.01f;
		public float TailBlobOffset = 0.01f;
		public Vector3 WormBombSpawnOffset = Vector3.zero;
		/// <summary>
		/// Name of a scene object, looked up with GameObject.Find on enable. It must carry a
		/// BGCheckPoint.
		/// </summary>
		public string DeathCheckpointName = "CP_SwampMarshlands4BossWormRepeat";
		public float BombSpawnDelay = 0.3f;
		public int BombsCount = 5;
		public float FirstBombsVelocity = 0.5f;

		public BossWormFightTrigger BossWormFightTrigger;
		[ReadOnly]
		public Spline SplinePath;
		public GameObject CollapsedWrapper;
		public GameObject[] Blobs;
		public Spline[] PathSplines;
		public Spline[] PathSplinesStage2;
		public Spline[] PathExit;
		public BossWormGate[] BossWormGates;
		public GameObject[] BombableWalls;
		public GameObject WormBomb;
		public GameObject Shadow;

		[Header("Cutscene")]
		public GameObject BanishAllShadows;
		public GameObject BanishShadowsExitPosition1;
		public GameObject BanishShadowsExitPosition2;
		public GameObject ShadowTargetPoint;
		public PlayableDirector DirectorLastHit;
		[ReadOnly]
		public bool IsCompletelyOutOfHole;

		public Stages Stage;

		/// <summary>
		/// Shuffled index orders into PathSplines and PathSplinesStage2, walked through by
		/// _randomPathIndex.
		/// </summary>
		protected List<int> _pathRandom = new List<int>();
		protected List<int> _pathRandomStage2 = new List<int>();

		[Header("Sounds")]
		public string FlySfxName;
		public string FlyStopSfxName;
		public string BombSfxName;
		public string DefeatedSfxName;
		public string HappySfxName;
		public string EndSfxName;

		public float CutScenePathExitPercentage = 0.15f;

		protected CharacterFly _fly;
		protected bool _wasStarted;
		protected AIBrain _brain;
		protected BGHealth _health;
		protected int _randomPathIndex;

		protected BGCharacter _character;

		protected float _bombsSpawnTimer;
		protected float _bombsCounter;

		protected Vector3 _tailPrevPosition;

		/// <summary>
		/// Allows only one damaging hit per pass along a path. SetFly and Reset clear it.
		/// </summary>
		private bool _wasHit;

		public enum Stages
		{
			CrawlingOnly,
			DestroyWalls,
			CrawlingDestroyedWalls,
			Bombing,
			CutScene
		}

		protected void Start()
		{
			_fly = GetComponent<CharacterFly>();
			_brain = GetComponent<AIBrain>();
			_character = GetComponent<BGCharacter>();
			_health = GetComponent<BGHealth>();

			// Fills the index lists 0..n-1 before the first shuffle. An empty spline array leaves
			// its list empty.
			for (int i = 0; i < PathSplines.Length; i++)
			{
				_pathRandom.Add(i);
			}

			for (int i = 0; i < PathSplinesStage2.Length; i++)
			{
				_pathRandomStage2.Add(i);
			}

			Shadow.SetActive(false);
			// Gives Reset a spline to lay followers on before any Restart has run. PathSplines
			// must therefore hold at least one spline.
			SplinePath = PathSplines[0];

			ShuffleList();

			_wasStarted = true;

			Reset();
		}

		private void Update()
		{
			// Bombs only drop in the Bombing stage, while the brain is in "Patrol" and the worm
			// has fully left its hole.
			if (Stage == Stages.Bombing && _brain != null && _brain.CurrentState.StateName == "Patrol" && IsCompletelyOutOfHole)
			{
				_bombsSpawnTimer -= Time.deltaTime;
				if (_bombsSpawnTimer < 0)
				{
					SpawnBomb();
				}

				// Recorded after any spawn in the same frame. SpawnBomb therefore compares against
				// the tail position from the previous frame to tell which way the worm is moving.
				_tailPrevPosition = Blobs[Blobs.Length - 1].transform.position;
			}
		}

		public void Restart()
		{
			BossWormFightTrigger.Restart();

			// The index is taken for the stage in force before this call's stage change further
			// down.
			int randomIndex = GetRandomPathIndex();

			var pathsToChoose = PathSplines;

			foreach (Spline cupSpline in pathsToChoose) cupSpline.gameObject.SetActive(false);

			// Stage 2 stages draw from the second path set. The CutScene stage uses the exit paths
			// and also hides every stage 2 spline.
			if (Stage == Stages.Bombing || Stage == Stages.CrawlingDestroyedWalls)
			{
				pathsToChoose = PathSplinesStage2;
			}
			else if (Stage == Stages.CutScene)
			{
				foreach (Spline cupSpline in PathSplinesStage2) cupSpline.gameObject.SetActive(false);
				pathsToChoose = PathExit;
			}

            foreach (Spline cupSpline in pathsToChoose) cupSpline.gameObject.SetActive(false);
            pathsToChoose[randomIndex].gameObject.SetActive(true);

            Blobs[0].GetComponent<AIActionFlyPatrol>().SplinePath = pathsToChoose[randomIndex];
			Blobs[0].GetComponent<AIDecisionPathEndReached>().SplinePath = pathsToChoose[randomIndex];
			SplinePath = pathsToChoose[randomIndex];

			// Moves the stage forward at most one step per Restart because of the else-if chain.
			// For example, with 4 health in CrawlingOnly the stage becomes DestroyWalls and the
			// path index resets to 0. In DestroyWalls with 2 or more health it becomes
			// CrawlingDestroyedWalls. With exactly 1 health in CrawlingDestroyedWalls it becomes
			// Bombing.
			if(_health.CurrentHealth > 4 && Stage == Stages.CrawlingOnly)
            {
				Stage = Stages.CrawlingOnly;
			}
			else if(_health.CurrentHealth <= 4 && Stage == Stages.CrawlingOnly)
            {
				Stage = Stages.DestroyWalls;
				_randomPathIndex = 0;
			}
			else if(_health.CurrentHealth >= 2 && Stage == Stages.DestroyWalls)
            {
				Stage = Stages.CrawlingDestroyedWalls;
			}
			else if(_health.CurrentHealth == 1 && Stage == Stages.CrawlingDestroyedWalls)
            {
				Stage = Stages.Bombing;
				_randomPathIndex = 0;
			}

			if (Shadow != null) Shadow.SetActive(false);

			Reset();
		}

		public void CloseAllGates()
		{
			HideInfectedParticles();
		}

		public void SetFly()
		{
			if (FlySfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(FlySfxName, gameObject);
			}

			// Turns the chosen spline back on when a new pass begins. It also re-arms the hit
			// guard and the bomb timer.
			SplinePath.SetActive(true);
			_wasHit = false;
			_bombsSpawnTimer = BombSpawnDelay;

			if (_health.CurrentHealth > 0)
			{
				Invoke("ShowInfectedParticles", 0.2f);
			}
		}

		/// <summary>
		/// Lays the followers along the current spline. Follower i starts at i*BlobsOffset, every
		/// follower after the first adds TailBlobOffset, and the last adds HeadBlobOffset as well.
		/// With all three set to 0.01 and four followers, the progress values are 0, 0.02, 0.03 and
		/// 0.05.
		/// </summary>
		public void Reset()
		{
			// Start has not run yet, so SplinePath may still be unset.
			if (_wasStarted == false)
			{
				return;
			}

			for (int i = 0; i < SplinePath.followers.Length; i++)
			{
				SplinePath.ResetFollower(i, true, true);
				SplinePath.followers[i].MovementProgress = i * BlobsOffset;
				if (i > 0)
				{
					SplinePath.followers[i].MovementProgress += TailBlobOffset;
				}

				if (i == SplinePath.followers.Length - 1)
				{
					SplinePath.followers[i].MovementProgress += HeadBlobOffset;
				}
			}

			CollapsedWrapper.transform.localPosition = Vector3.zero;

			SplinePath.enabled = true;

			if (PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.StopAllSoundsOnGameObject(gameObject);
			}

			// Lets the next pass drop a full BombsCount of bombs again.
			_bombsCounter = 0;

			SetIsCompletelyOutOfHole(false);

			_wasHit = false;
		}

		public void SetHit(int blobIndex)
		{
			if (_wasHit)
			{
				return;
			}

			// Damage counts only when the hit segment's current collider is tagged "Hazard".
			if (Blobs[blobIndex].GetComponent<BGCollision>().CurrentCollider && Blobs[blobIndex].GetComponent<BGCollision>().CurrentCollider.CompareTag("Hazard"))
			{
				float healthBeforeDamage = _health.CurrentHealth;
				int damageAmount = 1;
				_health.Damage(damageAmount, null, DamageTypes.Default, false);
				_wasHit = true;

				BGCharacterInventory playerInventory = Singleton<LevelManager>.Instance.Players[0].GetComponent<BGCharacterInventory>();

				int maxCapacity = Singleton<LevelManager>.Instance.Players[0].GetComponent<AncientInterfaceCrystalCollector>().GetCurrentCapacity();

				// Adds one crystal only while the first player holds fewer than the capacity
				// reported by their collector.
				if (playerInventory.MainInventory.GetQuantity("Crystal") < maxCapacity)
				{
					playerInventory.MainInventory.AddItem(playerInventory.CrystalItem, 1);
					PersistentSingleton<HUDController>.Instance.RefreshHUD();
				}

				#region Sounds

				if (FlyStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
				{
					PersistentSingleton<SoundManager>.Instance.PlaySound(FlyStopSfxName, gameObject);
				}
				#endregion
				// Uses the health read before damage, so at 1 health (1 - 1 = 0) the death
				// cutscene plays instead of "Hit".
				if (healthBeforeDamage - damageAmount > 0)
				{
					_brain.TransitionToState("Hit");

					var blobPosition = Blobs[blobIndex].gameObject.transform.position;

					// Drops the shadow at the struck segment. AfterHit shows it later.
					Shadow.transform.position = blobPosition;
				}
				else
				{
					_brain.TransitionToState("CutSceneWait");

					OnDeadCutscene();
				}
			}
		}

		public void AfterHit()
		{
			if (_health.CurrentHealth > 0)
			{
				Shadow.transform.GetChild(0).transform.position = Vector3.zero;
				Shadow.transform.GetChild(0).gameObject.SetActive(true);
				Shadow.SetActive(true);
			}
		}

		/// <summary>
		/// Advances before reading. When the index reaches Count-1, ShuffleList reorders and resets
		/// it to 0, and element 0 is returned. With 3 paths the calls return positions 1, then 0
		/// after a reshuffle. The CutScene stage always gets 0.
		/// </summary>
		private int GetRandomPathIndex()
		{
			_randomPathIndex++;

			if (Stage == Stages.CrawlingOnly || Stage == Stages.DestroyWalls)
			{
				if (_randomPathIndex >= _pathRandom.Count - 1)
				{
					ShuffleList();
				}

				return _pathRandom[_randomPathIndex];
			}
			else if(Stage == Stages.Bombing || Stage == Stages.CrawlingDestroyedWalls)
			{
				if (_randomPathIndex >= _pathRandomStage2.Count - 1)
				{
					ShuffleList();
				}

				return _pathRandomStage2[_randomPathIndex];
			}

			return 0;
		}

		/// <summary>
		/// Fisher-Yates shuffle of both lists. Random.Range with int bounds excludes the maximum,
		/// so each swap partner comes from i..Count-1.
		/// </summary>
		private void ShuffleList()
		{
			_randomPathIndex = 0;

			for (int i = 0; i < _pathRandom.Count; i++)
			{
				var temp = _pathRandom[i];
				var randomIndex = UnityEngine.Random.Range(i, _pathRandom.Count);
				_pathRandom[i] = _pathRandom[randomIndex];
				_pathRandom[randomIndex] = temp;
			}

			_randomPathIndex = 0;

			for (int i = 0; i < _pathRandomStage2.Count; i++)
			{
				var temp = _pathRandomStage2[i];
				var randomIndex = UnityEngine.Random.Range(i, _pathRandomStage2.Count);
				_pathRandomStage2[i] = _pathRandomStage2[randomIndex];
				_pathRandomStage2[randomIndex] = temp;
			}
		}

		/// <summary>
		/// Spawns at most BombsCount bombs between Resets. A bomb is pulled from the pool before
		/// the count check.
		/// </summary>
		public void SpawnBomb(bool useForDestroyWall = false)
		{
			GameObject bomb = BGSpawnSystem.GetNextObject(WormBomb);
			if (bomb && _bombsCounter < BombsCount)
			{
				var spawnPosition = Blobs[Blobs.Length - 1].transform.position;

				var direction = false;

				// Throws toward the side the tail is moving: rightward when the tail's x grew
				// since the previous frame.
				if (_tailPrevPosition.x < spawnPosition.x)
				{
					direction = true;
				}

				spawnPosition.x += WormBombSpawnOffset.x;
				spawnPosition.y += WormBombSpawnOffset.y;

				bomb.transform.position = spawnPosition;

				bomb.gameObject.SetActive(true);
				bomb.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
				var bombProj = bomb.GetComponent<ProjectileBallistic>();

				// The wall-breaking bomb is thrown with FirstBombsVelocity and clears the timer.
				// Regular bombs use 0 velocity and restart the BombSpawnDelay countdown.
				if (useForDestroyWall)
				{
					bombProj.SetDirection(transform.right * (direction ? 1 : -1), transform.rotation, direction, Projectile.ThrowDirection.Normal, FirstBombsVelocity);
					_bombsSpawnTimer = 0;
				}
				else
				{
					bombProj.SetDirection(transform.right * (direction ? 1 : -1), transform.rotation, direction, Projectile.ThrowDirection.Normal, 0);
					_bombsSpawnTimer = BombSpawnDelay;
				}


				bomb.GetComponent<ProjectileBomb>().EnableCollision();

				_bombsCounter++;

				#region Sounds

				if (BombSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
				{
					PersistentSingleton<SoundManager>.Instance.PlaySound(BombSfxName, gameObject);
				}
				#endregion
			}
		}

		public void SetIsCompletelyOutOfHole(bool value)
		{
			IsCompletelyOutOfHole = value;
		}

		public void SpawnFirstBomb()
		{
			// Only the DestroyWalls stage throws the wall-breaking bomb.
			if (Stage == Stages.DestroyWalls)
			{
				SpawnBomb(true);
			}
		}

		private void HideInfectedParticles()
		{
			for (int i = 0; i < Blobs.Length; i++)
			{
				// The first child of each segment holds its infection effect.
				var infect = Blobs[i].transform.GetChild(0).gameObject;
				var parts = infect.GetComponentInChildren<ParticleSystem>();
				if (parts != null)
				{
					parts.Stop();
				}

				infect.SetActive(false);
			}
		}

		private void ShowInfectedParticles()
		{
			for (int i = 0; i < Blobs.Length; i++)
			{
				var infect = Blobs[i].transform.GetChild(0).gameObject;
				infect.SetActive(true);
				var parts = infect.GetComponentInChildren<ParticleSystem>();
				if (parts != null)
				{
					parts.Play();
				}
			}
		}

		/// <summary>
		/// Runs on the fatal hit: it fires the unlock and achievement events, disables the fight
		/// trigger and plays the last-hit cutscene.
		/// </summary>
		private void OnDeadCutscene()
		{
			MMEventManager.TriggerEvent(new UnlockablesEvent("GiantWorm", UnlockableEventType.Simple, true));

			AchievementsManager.Instance.UpdateAchievementProgress(YesterMorrowAchievements.DOWN_THE_WORMHOLE, 1);

			BossWormFightTrigger.Disable();

			Singleton<CutScenesManager>.Instance.PlayCutscene(CutScenesID.BossWormLastHit);
		}

		/// <summary>
		/// Puts the fight into the CutScene stage, so a later Restart uses the exit paths.
		/// </summary>
		public void OnDead()
		{
			PersistentSingleton<SoundManager>.Instance.StopBossMusic();

			Stage = Stages.CutScene;

			PersistentSingleton<BGInputManager>.Instance.SetCutSceneInputMode();

			ShadowTargetPoint.SetActive(false);

			BanishAllShadows.transform.position = Blobs[0].transform.position;

			// Places the i-th shadow child on segment i, so Blobs needs at least as many entries
			// as that container has children.
			for (int i = 0; i < BanishAllShadows.transform.GetChild(0).transform.childCount; i++)
			{
				BanishAllShadows.transform.GetChild(0).transform.GetChild(i).transform.position = Blobs[i].transform.position;
			}

			// Sends the shadows to whichever exit position lies farther from the head segment.
			if (Vector2.Distance(BanishShadowsExitPosition1.transform.position, Blobs[0].transform.position) >
				Vector2.Distance(BanishShadowsExitPosition2.transform.position, Blobs[0].transform.position))
			{
				BanishAllShadows.transform.GetChild(1).transform.position = BanishShadowsExitPosition1.transform.position;
			}
			else
			{
				BanishAllShadows.transform.GetChild(1).transform.position = BanishShadowsExitPosition2.transform.position;
			}

			BanishAllShadows.GetComponent<BanishShadows>().BanishAllShadows();

			if (FlyStopSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(FlyStopSfxName, gameObject);
			}

			if (DefeatedSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(DefeatedSfxName, gameObject);
			}

			HideInfectedParticles();

			_brain.TransitionToState("CutSceneWait");
		}

		public void OnDeadCutscene2()
		{
			DirectorLastHit.Stop();

			Singleton<CutScenesManager>.Instance.PlayCutscene(CutScenesID.BossWormEnd);
		}

		/// <summary>
		/// Restart picks an exit spline in the CutScene stage. The follower percentages are synced
		/// 0.05 s later in CutSceneSetWormNewPosition1.
		/// </summary>
		public void CutSceneSetWormNewPosition()
		{
			_character.ConditionState.ChangeState(CharacterStates.CharacterConditions.Normal);

			Restart();

			SplinePath.SetActive(true);

			Invoke("CutSceneSetWormNewPosition1", 0.05f);
		}

		public void CutSceneSetWormNewPosition1()
		{
			for (int i = 0; i < SplinePath.followers.Length; i++)
			{
				// Copies each follower's MovementProgress, set by Reset, into its percentage. It
				// then refreshes the spline so the segments jump straight to those spots.
				SplinePath.followers[i].percentage = SplinePath.followers[i].MovementProgress;
				SplinePath.followers[i].SetPreviousPercentage(-999.0f);
			}

			SplinePath.Refresh();
		}

		public void CutSceneWormBreaksExit()
		{
			_brain.TransitionToState("CutSceneBreakExit");
		}

		public void HappyWormSound()
		{
			#region Sounds

			if (HappySfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(HappySfxName, gameObject);
			}
			#endregion
		}

		public void WormEndSound()
		{
			#region Sounds

			if (EndSfxName != "" && PersistentSingleton<SoundManager>.Instance != null)
			{
				PersistentSingleton<SoundManager>.Instance.PlaySound(EndSfxName, gameObject);
			}
			#endregion
		}

		/// <summary>
		/// Checks if we need to restart/init when the player dies
		/// </summary>
		/// <param name="corgiEngineEvent"></param>
		public virtual void OnMMEvent(CorgiEngineEvent corgiEngineEvent)
		{
			CorgiEngineEventTypes eventType = corgiEngineEvent.EventType;
			switch (eventType)
			{
				// Any other engine event is ignored.
				case CorgiEngineEventTypes.PlayerDeath:
					Restart();
					break;
			}
		}

		protected void OnEnable()
		{
			this.MMEventStartListening<CorgiEngineEvent>();

			// Every enable starts the fight from the first stage with fresh bombable walls and
			// activates the death checkpoint.
			Stage = Stages.CrawlingOnly;

			_randomPathIndex = 0;

			for (int i = 0; i < BombableWalls.Length; i++)
			{
				BombableWalls[i].GetComponent<StateComponent>().InitState();
			}

			HideInfectedParticles();

			GameObject.Find(DeathCheckpointName).GetComponent<BGCheckPoint>().ActivateCheckpoint(true);

			PersistentSingleton<SoundManager>.Instance.SetBossMusic(BossMusic.worm);
		}

		protected void OnDisable()
		{
			this.MMEventStopListening<CorgiEngineEvent>();

			// Reset needs the components and spline set up in Start.
			if (_wasStarted)
			{
				Reset();
			}
		}
	}
}
