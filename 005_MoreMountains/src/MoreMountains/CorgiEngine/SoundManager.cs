/*
 * Wraps the AkSoundEngine for music, sound effects, ambients and looped sounds, as a persistent
 * singleton on an object that also has an AkInitializer. Music is steered through engine switches
 * and states such as game_scene, Music_State and boss, not by swapping clips. GameSceneSwitch
 * records the last scene switch so the in-game menu can restore it on resume. Playing IDs of
 * looped sounds are kept in a list so they can be paused, resumed or stopped together. Play
 * methods return the engine's playing ID, with 0 meaning nothing was posted, and volumes are sent
 * as RTPC values scaled by 100.
 */
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// SoundManager 
    /// </summary>
    [RequireComponent(typeof(AkInitializer))]
    public class SoundManager : PersistentSingleton<SoundManager>, MMEventListener<MMSfxEvent>
    {
        [Header("Music")]
        public string MusicEventStartName;
        public string MusicEventStopName;
        
        [Header("Music switches")]
        public string MenuSwitchName;
        public string LevelSwitchName;
        public string BossSwitchName;
        
        [Header("Ambients")]
        public string StopAllAmbientsName = "all_ambients_stop";
        
        [Header("Sound Object")]
        public GameObject SoundGameObject;
        public GameObject AmbientSoundGameObject;
        
        
        /// <summary>
        /// Mirrors of the last values sent to the engine, shown read-only in the inspector.
        /// </summary>
        [ReadOnly] public string MusicStateTime = "";
        [ReadOnly] public MusicStateStates MusicStateState = MusicStateStates.Calm;

        /// <summary>
        /// Either empty, "level" or "boss"; an empty value is treated as "level" when sound resumes
        /// after the in-game menu.
        /// </summary>
        [ReadOnly] public string GameSceneSwitch = "";

        public MusicStateTensionStates MusicStateTensionState;
        public MusicGameScenes MusicGameScene;

        private bool _isSfxOn = true;
        private bool _isMusicOn = true;
        /// <summary>
        /// Playing IDs handed out by PlayLoopedSound and not stopped since; they pause and resume with
        /// the game.
        /// </summary>
        private readonly List<uint> _loopedSoundIds = new List<uint>();

        public void Initialize()
        {
            // Reads SettingsManager.Settings, so settings must be loaded before this call.
            SetMusicVolume(SettingsManager.Settings.MusicVolume);
            SetSfxVolume(SettingsManager.Settings.SfxVolume);
        }
        
        public void SetMusicVolume(float value)
        {
            // The slider value is scaled by 100 before it reaches the RTPC, so 0.75 is sent as 75.
            AkSoundEngine.SetRTPCValue("volume_music", value * 100);
        }
        
        public void SetSfxVolume(float value)
        {
            AkSoundEngine.SetRTPCValue("volume_sfx", value * 100);
        }
        
        public void PlayBackgroundMusic(AK.Wwise.Event backgroundMusic)
        {
            // Music posted here goes through the same gate as effects, so it stays silent before
            // the level has started or while effects are off.
            PlaySound(backgroundMusic, this.gameObject);
        }
        
        public uint PlaySound(AK.Wwise.Event sfx, GameObject soundInstigator)
        {
            // Returns 0 when there is no level manager, the level has not started, effects are
            // off, or there is no event. Callers can store that 0, since the stop methods ignore
            // it.
            if (BGLevelManager.Instance == null || !BGLevelManager.Instance.IsLevelStarted || !_isSfxOn || sfx == null)
            {
                return 0;
            }

            return sfx.Post(soundInstigator);
        }
        
        public uint PlaySound(string sfxName, GameObject soundInstigator)
        {
            if (BGLevelManager.Instance == null || !BGLevelManager.Instance.IsLevelStarted || !_isSfxOn || sfxName == null || sfxName == "")
            {
                return 0;
            }

            return AkSoundEngine.PostEvent(sfxName, soundInstigator);
        }
        
        public uint PlayUISound(string sfxName, GameObject soundInstigator)
        {
            // UI sounds skip the level-started check so they play in menus.
            if (!_isSfxOn || sfxName == null || sfxName == "")
            {
                return 0;
            }

            return AkSoundEngine.PostEvent(sfxName, soundInstigator);
        }
        
        public void StopLoopedSound(uint sfxPlayingId)
        {
            // Does nothing if the engine is not initialized or the ID is 0.
            if (!AkSoundEngine.IsInitialized() || sfxPlayingId == 0)
            {
                return;
            }
            AkSoundEngine.StopPlayingID(sfxPlayingId);
            _loopedSoundIds.Remove(sfxPlayingId);
        }

        public void StopAllSoundsOnGameObject(GameObject go)
        {
            if (!AkSoundEngine.IsInitialized())
            {
                return;
            }
            AkSoundEngine.StopAll(go);
        }
        
        public uint PlayLoopedSound(AK.Wwise.Event sfx, uint sfxPlayingId, GameObject soundInstigator = null)
        {
            if (AkSoundEngine.IsInitialized())
            {
                // This overload always stops and unregisters the previous ID before posting, so a
                // caller that stores the return value keeps at most one instance per call site.
                if (sfxPlayingId != 0)
                {
                    AkSoundEngine.StopPlayingID(sfxPlayingId);
                    _loopedSoundIds.Remove(sfxPlayingId);
                }
                
                return KeepLoopedSound(AkSoundEngine.PostEvent("bat_movment_start", soundInstigator));
            }

            return 0;
        }
        
        public uint PlayLoopedSound(string sfxName, uint sfxPlayingId, GameObject soundInstigator = null, bool StopSound = false)
        {
            if (AkSoundEngine.IsInitialized())
            {
                // The string overload stops the previous instance only when StopSound is true.
                // Otherwise it keeps playing and stays tracked; passing ID 42 with StopSound false
                // leaves 42 playing and adds a second ID.
                if (sfxPlayingId != 0 & StopSound)
                {
                    AkSoundEngine.StopPlayingID(sfxPlayingId);
                    _loopedSoundIds.Remove(sfxPlayingId);
                }
                
                return KeepLoopedSound(AkSoundEngine.PostEvent(sfxName, soundInstigator));
            }

            return 0;
        }

        /// <summary>
        /// Every ID returned by the looped-play methods passes through here, so the pause, resume
        /// and stop-all loops can reach it.
        /// </summary>
        private uint KeepLoopedSound(uint playingId)
        {
            _loopedSoundIds.Add(playingId);
            return playingId;
        }
        
        /// <summary>
        /// Same as StopLoopedSound except that it does not check whether the engine is initialized.
        /// </summary>
        public void StopLoopingSound(uint playingId)
        {
            if (playingId == 0)
            {
                return;
            }
            AkSoundEngine.StopPlayingID(playingId);
            _loopedSoundIds.Remove(playingId);
        }
        
        protected void SetMusic(bool status)
        {
        }

        protected void SetSfx(bool status)
        {
            _isSfxOn = status;
        }

        public void MusicToggle()
        {
            if (_isMusicOn)
            {
                MusicOff();
            }
            else
            {
                MusicOn();
            }
        }
        
        public void SfxToggle()
        {
            if (_isSfxOn)
            {
                SfxOff();
            }
            else
            {
                SfxOn();
            }
        }
        
        public void TurnOffAllSoundsMusic()
        {
            AkSoundEngine.StopAll();
        }
        public void TurnOffIngameMusicWhenGameOver()
        {
            AkSoundEngine.PostEvent(MusicEventStopName, this.gameObject);
        }
        
        public void StopAllLoopedSounds()
        {
            // Stops each tracked ID, then empties the list so stale IDs are not paused or stopped
            // later.
            foreach (uint playingId in _loopedSoundIds)
            {
                AkSoundEngine.StopPlayingID(playingId);
            }
            _loopedSoundIds.Clear();
        }
        
        /// <summary>
        /// Paused IDs stay in the list, so UnpauseAllLoopedSounds can resume the same instances.
        /// </summary>
        public void PauseAllLoopedSounds()
        {
            foreach (uint playingId in _loopedSoundIds)
            {
                AkSoundEngine.ExecuteActionOnPlayingID(AkActionOnEventType.AkActionOnEventType_Pause, playingId);
            }
        }

        public void UnpauseAllLoopedSounds()
        {
            foreach (uint playingId in _loopedSoundIds)
            {
                AkSoundEngine.ExecuteActionOnPlayingID(AkActionOnEventType.AkActionOnEventType_Resume, playingId);
            }
        }

        public void TurnOnAllSoundsMusicAfterGameOver()
        {
            if (_isMusicOn)
            {
                MusicOn();
            }
            else
            {
                MusicOff();
            }
        }
        public void OnMMEvent(MMSfxEvent sfxEvent)
        {
        }

        protected void OnEnable()
        {
            this.MMEventStartListening<MMSfxEvent>();
        }

        protected void OnDisable()
        {
            if (_enabled)
            {
                this.MMEventStopListening<MMSfxEvent>();
            }
        }
        
        public void LoadSoundSettings()
        {
        }
        
        public void ChangeMusic(AudioClip music)
        {
        }

        public void SetMusicGameScene(MusicGameScenes musicGameScene, bool forceSwitch = false)
        {
            // Acts only when the scene changes or forceSwitch is set. The switch name is
            // "Group/State", split on '/', so "game_scene/level" sets switch game_scene to level;
            // a name without a slash throws on index 1.
            if (musicGameScene != MusicGameScene || forceSwitch)
            {
                MusicGameScene = musicGameScene;
                string[] musicSwitch = GetMusicState(musicGameScene).Split(char.Parse("/"));  
                AkSoundEngine.SetSwitch(musicSwitch[0], musicSwitch[1], this.gameObject);
                // A forced switch also starts the music: the menu posts the start event directly
                // and other scenes go through PlayIngameMusic. GameSceneSwitch becomes "level"
                // either way, including for Boss.
                if (forceSwitch)
                {
                    if (musicGameScene == MusicGameScenes.Menu)
                    {
                        AkSoundEngine.PostEvent(MusicEventStartName, this.gameObject);
                    }
                    else
                    {
                        PlayIngameMusic();    
                    }
                    GameSceneSwitch = "level";
                }
            }
        }

        public void PlayIngameMusic()
        {
            Debug.Log("PlayIngameMusic");
            AkSoundEngine.PostEvent(MusicEventStartName, this.gameObject);
            GameSceneSwitch = "level";
        }

        public void StopIngameMusic()
        {
            Debug.Log("StopIngameMusic");
            AkSoundEngine.PostEvent(MusicEventStopName, this.gameObject);
        }
        
        public void SetMusicTimeState(bool isFuture)
        {
            // Calls outside play mode, for example from editor code, return before reaching the
            // engine.
            if (!Application.isPlaying)
            {
                return;
            }
            // true sends "Future" and false sends "Past".
            MusicStateTime = isFuture ? "Future" : "Past";
            AkSoundEngine.SetState("Time", MusicStateTime);
        }
        
        public void SetMusicState(MusicStateStates musicState)
        {
            if (!Application.isPlaying)
            {
                return;
            }
            MusicStateState = musicState;
            // The enum member's name is sent as the state value, so member names must match the
            // state names defined in the sound engine; the same holds for the tension and boss
            // enums below.
            AkSoundEngine.SetState("Music_State", musicState.ToString());
        }
        
        public void SetMusicAmbient(string ambientName)
        {
            if (!Application.isPlaying)
            {
                return;
            }
            PlaySound(ambientName, this.gameObject);
        }
        
        public void StopAllAmbients()
        {
            PlaySound(StopAllAmbientsName, this.gameObject);
        }
        
        public void SetMusicTension(MusicStateTensionStates tensionState)
        {
            if (!Application.isPlaying)
            {
                return;
            }
            MusicStateTensionState = tensionState;
            AkSoundEngine.SetState("action_state", tensionState.ToString());
        }

        public void SetBossMusic(BossMusic bossState)
        {
            Debug.Log("SetBossMusic " + bossState.ToString());
            // Sets the scene switch to boss, records it for resume, then sends the enum name as
            // the boss state.
            AkSoundEngine.SetSwitch("game_scene", "boss", this.gameObject);
            GameSceneSwitch = "boss";
            AkSoundEngine.SetState("boss", bossState.ToString());
        }
        
        public void SetFinalBossMusic(FinalBossMusicState finalBossMusicState)
        {
            Debug.Log("SetFinalBossMusic " + finalBossMusicState.ToString());
            // The final boss always uses the grand_master boss state and adds its own
            // clocktower_boss state on top.
            SetBossMusic(BossMusic.grand_master);
            AkSoundEngine.SetState("clocktower_boss", finalBossMusicState.ToString());
        }
        
        public void SetFinalBossEnergy(FinalBossMusicEnergyState energyState)
        {
            Debug.Log($"SetFinalBossEnergy {energyState}");
            AkSoundEngine.SetState("final_boss_energy", energyState.ToString());
        }

        public void StopBossMusic()
        {
            Debug.Log("StopBossMusic");
            // Clears the boss state through SetBossMusic, which briefly sets the switch to boss,
            // then moves the switch back to level.
            SetBossMusic(BossMusic.None);
            AkSoundEngine.SetSwitch("game_scene", "level", this.gameObject);
            GameSceneSwitch = "level";
        }
        
        public void PauseSoundWhenInIngameMenu()
        {
            // The in-game menu sets game_scene as a state, and resuming sets it back to the
            // recorded GameSceneSwitch.
            AkSoundEngine.SetState("game_scene", "menu");
        }

        public void ResumeSoundWhenInIngameMenu()
        {
            if (GameSceneSwitch == "")
            {
                GameSceneSwitch = "level";
            }
            AkSoundEngine.SetState("game_scene", GameSceneSwitch);
        }

        public void SetMusicIslandState(string islandNameState)
        {
            if (!Application.isPlaying)
            {
                return;
            }
            AkSoundEngine.SetState("Island", islandNameState);
            // In the Tower the tension comes from the number of entries InventoryContains returns
            // for "MonolithShard": 0–3 gives Tension_01, 4–5 gives Tension_02, and 6 or more gives
            // Tension_03. With five shards, the state is Tension_02.
            if (islandNameState == "Tower")
            {
                string state = "Tension_01";
                // Falls back to Tension_01 when there is no level manager, no first player or no
                // inventory component.
                if (LevelManager.Instance != null && LevelManager.Instance.Players[0] != null)
                {
                    BGCharacterInventory bgCharacterInventory = LevelManager.Instance.Players[0].gameObject.GetComponentNoAlloc<BGCharacterInventory>();
                    if (bgCharacterInventory != null)
                    {
                        List<int> monolithsInInventory = bgCharacterInventory.MainInventory.InventoryContains("MonolithShard");
                        if (monolithsInInventory.Count == 4 || monolithsInInventory.Count == 5)
                        {
                            state = "Tension_02";
                        }
                        else if (monolithsInInventory.Count >= 6)
                        {
                            state = "Tension_03";
                        }
                    }
                }
                AkSoundEngine.SetState("Action_State", state);                
            }
        }
        
        public void SetRTPCValue(string rtpc_name, float value)
        {
            // Like the volume setters, scales by 100, so callers pass the unscaled value.
            AkSoundEngine.SetRTPCValue(rtpc_name, value * 100);
        }

        public string GetMusicState(MusicGameScenes musicGameScene)
        {
            // Maps each scene to its configured switch name; any value not listed falls back to
            // MenuSwitchName.
            switch (musicGameScene)
            {
                case MusicGameScenes.Menu:
                    return MenuSwitchName;
                case MusicGameScenes.Boss:
                    return BossSwitchName;
                case MusicGameScenes.Level:
                    return LevelSwitchName;
            }

            return MenuSwitchName;
        }
        
        public void SetMusicState(string musicState, string stateValue)
        {
            AkSoundEngine.SetState(musicState, stateValue);
        }

        private void MusicOn()
        {
            SetMusic(true);
        }

        private void MusicOff()
        {
            SetMusic(false);
        }

        private void SfxOn()
        {
            SetSfx(true);
        }

        private void SfxOff()
        {
            SetSfx(false);
        }
    }
}
