/*
 * Runs the first intro cutscene as a timed chain of private steps, started when an IntroCutScene1
 * event arrives. Awake hides ObjectsToHide, and the chain turns them back on once the player has
 * been placed at the start checkpoint. Each step schedules the next with Invoke by method name, so
 * renaming a step breaks the chain; on the timed path the wake-up animation starts about 7 seconds
 * after the event (1 + 3 + 0.5 + 0.5 + 1 + 0.5 + 0.5). Along the way it switches the time period,
 * resets the camera, sets Fungus dialogue variables, ends the dream state and saves the game.
 */
using UnityEngine;
using MoreMountains.InventoryEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
    public class InteractableIntroManager : Singleton<InteractableIntroManager>, MMEventListener<InteractableIntroEvent>
    {
        [Space(10)] [Header("References")] 
        
        public BGCheckPoint DefaultStartCheckpoint;
        public GameObject[] ObjectsToHide;
        protected Fungus.Flowchart Flowchart;

        public string MotherObjectIntroGoSleepName;
        /// <summary>
        /// Scene object name looked up by IntroCutScene1End5 to activate the mother NPC.
        /// </summary>
        public string MotherObject;

        /// <summary>
        /// on awake, hides the objects to hide
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            
            // Null entries are skipped; the same array is shown again in IntroCutScene1End3.
            for (int i = 0; i < ObjectsToHide.Length; i++)
            {
                if (ObjectsToHide[i])
                    ObjectsToHide[i].SetActive(false);
            }
            
        }
        
        public void OnMMEvent(InteractableIntroEvent objectiveEvent)
        {
            InteractableIntroEventTypes interactableIntroEventTypes = objectiveEvent.EventType;

            // Only IntroCutScene1 is handled; other event types are ignored.
            switch (interactableIntroEventTypes)
            {
                case InteractableIntroEventTypes.IntroCutScene1:
                    RunIntroCutScene1();
                    break;
            }
        }

        protected void OnEnable()
        {
            this.MMEventStartListening<InteractableIntroEvent>();
        }
        
        protected void OnDisable()
        {
            this.MMEventStopListening<InteractableIntroEvent>();
        }


        private void RunIntroCutScene1()
        {
            HUDController.Instance.ShowLetterboxCamera(0.12f, 1);
            
            // Invoke delays count in scaled time, so pausing stretches the cutscene.
            Invoke("IntroCutScene1a", 1f);
        }
        
        private void IntroCutScene1a()
        {
            Invoke("IntroCutScene1End", 3f);
        }

        private void IntroCutScene1End()
        {
            // Objects tagged to appear or vanish after the forest intro are switched here, before
            // the time period changes in the next step.
            Helpers.SetActiveByTag("EnableAfterForestIntro", true);
            Helpers.SetActiveByTag("DisableAfterForestIntro", false);
            
            Invoke("IntroCutScene1End2", 0.5f);
        }

        private void IntroCutScene1End2()
        {
            GameManager.Instance.Flowchart.SetIntegerVariable("YuiDialogStep", 1);
            
            // References are gathered after the time toggle and before graphics and player are
            // set, so those two calls work on freshly gathered references.
            BGLevelManager.Instance.ToggleFuturePast();
            
            BGLevelManager.Instance.GetReferencesToObjects();
            
            BGLevelManager.Instance.SetLevelGraphicsBasedOnTime();
            BGLevelManager.Instance.SetPlayerBasedOnTime();
            
            // Follow smoothness is zeroed here; the boundaries reset called with false here is
            // called again with true in IntroCutScene1End3.
            BGLevelManager.Instance.Camera2d.HorizontalFollowSmoothness = 0f;
            BGLevelManager.Instance.Camera2d.VerticalFollowSmoothness = 0f;
            Helpers.ResetCameraNumericBoundaries(false);
            
            BGLevelManager.Instance.Camera2d.FollowHorizontal = true;
            BGLevelManager.Instance.Camera2d.FollowVertical = true;
            
            Invoke("IntroCutScene1End3", 0.5f);
        }

        private void IntroCutScene1End3()
        {
            GameObject startCheckpoint = GameObject.Find("CP_DefaultStartPoint");
            // If CP_DefaultStartPoint is missing, nothing below runs and the chain ends here, so
            // the later steps never happen.
            if (startCheckpoint)
            {
                startCheckpoint.GetComponent<BGCheckPoint>().ActivateCheckpoint(true);
                // Expects the first player to have a BGCorgiController; player and camera are both
                // moved to the checkpoint position.
                LevelManager.Instance.Players[0].gameObject.GetComponent<BGCorgiController>().Teleport(startCheckpoint.transform.position);
                
                BGInputManager.Instance.DisablePlayerInput();
                InputManager.Instance.InputDetectionActive = false;

                BGLevelManager.Instance.Camera2d.MoveCameraInstantlyToPosition(startCheckpoint.transform.position);

                // Day-night flags are set to indoors before UpdateColors so the colours are
                // computed for the house.
                BGLevelManager.Instance.DayNightManager.SetIsInHouse(true);
                BGLevelManager.Instance.DayNightManager.SetIsInOutdoor(false);
                BGLevelManager.Instance.DayNightManager.SetIsInCave(false);
                BGLevelManager.Instance.DayNightManager.UpdateColors();
                
                BGLevelManager.Instance.Camera2d.ResetMovement();
                Helpers.ResetCameraNumericBoundaries(true);

                HUDController.Instance.ShowLetterboxCamera(0, 0.01f);

                for (int i = 0; i < ObjectsToHide.Length; i++)
                {
                    if (ObjectsToHide[i])
                        ObjectsToHide[i].SetActive(true);
                }
                
                Invoke("IntroCutScene1End4", 1f);
            }
        }

        private void IntroCutScene1End4()
        {
            // Input is disabled again, as in the previous step, before the wake-up pose is set.
            BGInputManager.Instance.DisablePlayerInput();
            InputManager.Instance.InputDetectionActive = false;
            
            BGCharacter character = (BGCharacter)LevelManager.Instance.Players[0];
            character.Face(BGCharacter.FacingDirections.Left);
            MMAnimator.UpdateAnimatorBool(character._animator, "WakeUpSleep", true, character._animatorParameters);
            character.GetHairController().DisableHair();
            
            BGLevelManager.Instance.TeleportFXCamera.TransitionEnter();
            // StartIntroCutScene1End5 is reached both from this transition callback and from the
            // Invoke at the end of this method; each arrival schedules IntroCutScene1End5.
            BGLevelManager.Instance.TeleportFXCamera.OnTransitionEnterEnded += StartIntroCutScene1End5;
            
            // Hide Intro Trigger
            GameObject intoTrigger = GameObject.Find("Intro");
            if(intoTrigger)
            {
                intoTrigger.SetActive(false);
            }
                    
            // Hide Kiko Past Cutscene Object
            GameObject[] kikoPastCutSceneObj = Helpers.FindObjectsByTag("Kiko_Past_Intro");
            // Only the first object carrying each tag is toggled.
            if (kikoPastCutSceneObj.Length > 0)
            {
                kikoPastCutSceneObj[0].gameObject.SetActive(false);
            }
            
            // Show Past Kiko for WallJump Tutorial
            GameObject[] kikoPastWallJumpTutorialObj = Helpers.FindObjectsByTag("Kiko_Past_WallJumpTutorial");
            if (kikoPastWallJumpTutorialObj.Length > 0)
            {
                kikoPastWallJumpTutorialObj[0].gameObject.SetActive(true);
            }

            GameManager.Instance.Flowchart.SetIntegerVariable("HaroDialogStep", 1);
            GameManager.Instance.Flowchart.SetIntegerVariable("KikoDialogStep", 5);
            
            // Leaving the dream is applied to music, level manager and the Fungus variable
            // together.
            PersistentSingleton<SoundManager>.Instance.SetMusicState("Dream", "dream_off");
            BGLevelManager.Instance.IsDream = false;
            GameManager.Instance.Flowchart.SetBooleanVariable("IsDream", false);
            if (BGLevelManager.Instance.DayNightManager)
                BGLevelManager.Instance.DayNightManager.ResumeDayNight();
            
            // Saves after the dialogue steps and dream flags are set, so the save holds the
            // post-intro state.
            SaveLoad.SaveGame(true);
            Invoke("StartIntroCutScene1End5", 0.5f);
        }
        
        private void StartIntroCutScene1End5()
        {
            Invoke("IntroCutScene1End5", 0.5f);
            // Unsubscribes so the handler is removed after its first call from the transition.
            BGLevelManager.Instance.TeleportFXCamera.OnTransitionEnterEnded -= StartIntroCutScene1End5;
            
            
        }

        private void IntroCutScene1End5()
        {
            // Swaps the sleeping pose for the wake-up animation on the first player.
            BGCharacter character = (BGCharacter)LevelManager.Instance.Players[0];
            MMAnimator.UpdateAnimatorBool(character._animator, "WakeUpSleep", false, character._animatorParameters);
            MMAnimator.UpdateAnimatorBool(character._animator, "WakeUp", true, character._animatorParameters);
            
            GameObject motherNpc = GameObject.Find(MotherObject);
            // Needs an NPC_Mother component on the object named MotherObject; a missing object is
            // skipped.
            if(motherNpc)
            {
                motherNpc.GetComponent<NPC_Mother>().SetStateActivated();
            }
        }
        
    }
}
