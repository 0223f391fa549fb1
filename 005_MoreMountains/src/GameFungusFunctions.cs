/*
 * Provides public entry points for scripted game actions: setting flags on an instigator's
 * FungusInteractable, freezing characters, switching player input, raising objective, intro and
 * activation events through MMEventManager, starting fast or local travel, setting NPC brain
 * states and stopping all flowchart blocks. The class keeps no state of its own. Each method
 * reaches the object it needs through a singleton, a name or tag lookup, or the GameObject passed
 * in, and acts at once. The four auto-dialog and show-text methods check the GameObject for null
 * first; the button-activation and fast-travel methods do not.
 */
using UnityEngine;
using System;

using MoreMountains.CorgiEngine;
using MoreMountains.Tools;

public class GameFungusFunctions : MonoBehaviour
{
        public void DisableAutoDialog(GameObject instigator)
        {
                // Unity's bool conversion makes this false for a null or destroyed GameObject, and
                // then the call does nothing. The FungusInteractable component itself is not
                // checked, so it must be present.
                if (instigator)
                {
                        instigator.GetComponent<FungusInteractable>().AutoActivation = false;
                }
        }
        public void EnableAutoDialog(GameObject instigator)
        {
                if (instigator)
                {
                        instigator.GetComponent<FungusInteractable>().AutoActivation = true;
                }
        }
        public void EnableShowText(GameObject instigator)
        {
                if (instigator)
                {
                        instigator.GetComponent<FungusInteractable>().ShowText = true;
                }
        }
        public void DisableShowText(GameObject instigator)
        {
                if (instigator)
                {
                        instigator.GetComponent<FungusInteractable>().ShowText = false;
                }
        }
        /// <summary>
        /// There is no null check here, so instigator must be a live object with a
        /// FungusInteractable. The button requirement and the collision prompt are always switched
        /// together.
        /// </summary>
        public void EnableButtonActivationAbility(GameObject instigator)
        {
                instigator.GetComponent<FungusInteractable>().RequiresButtonActivationAbility = true;
                instigator.GetComponent<FungusInteractable>().ShowPromptWhenColliding = true;
        }
        public void DisableButtonActivationAbility(GameObject instigator)
        {
                instigator.GetComponent<FungusInteractable>().RequiresButtonActivationAbility = false;
                instigator.GetComponent<FungusInteractable>().ShowPromptWhenColliding = false;
        }
        public void FreezeCharacters()
        {
                Singleton<BGLevelManager>.Instance.FreezeAllCharacters();
        }
        public void UnfreezeCharacters()
        {
                Singleton<BGLevelManager>.Instance.UnFreezeAllCharacters();
        }
        public void EnableInput()
        {
                // Both the game's BGInputManager and the engine's InputManager are switched.
                // DisableInput reverses the same two in the same order.
                PersistentSingleton<BGInputManager>.Instance.EnablePlayerInput();
                Singleton<InputManager>.Instance.InputDetectionActive = true;
        }
        public void DisableInput()
        {
                PersistentSingleton<BGInputManager>.Instance.DisablePlayerInput();
                Singleton<InputManager>.Instance.InputDetectionActive = false;
        }
        /// <summary>
        /// StartObjective below sends the same event with removePrevious fixed to true.
        /// </summary>
        public void SetObjective(string objectiveID, bool removePrevious)
        {
                MMEventManager.TriggerEvent(new ObjectiveEvent(ObjectiveEventTypes.SetNewObjective, objectiveID, removePrevious));
        }
        public void FastTravelTo(GameObject instigator, string levelName, string checkpointName)
        {
                // Travel runs only when the interactable has a LinkedGameObject, which must carry
                // a FastTravelShip. SetParameters has to come before FastTravel so the ship holds
                // the level and checkpoint names when it travels.
                if (instigator.GetComponent<FungusInteractable>().LinkedGameObject)
                {
                        instigator.GetComponent<FungusInteractable>().LinkedGameObject.GetComponent<FastTravelShip>().SetParameters(instigator, levelName, checkpointName);
                        instigator.GetComponent<FungusInteractable>().LinkedGameObject.GetComponent<FastTravelShip>().FastTravel();
                }
        }
        public void FastLocalTravelTo(GameObject instigator, string teleportName)
        {
                // GameObject.Find matches by name and returns null when nothing matches, so an
                // unknown name does nothing. Otherwise that object's BGTeleporter is triggered as
                // if its button action had fired.
                var go = GameObject.Find(teleportName);
                if (go)
                {
                        go.GetComponent<BGTeleporter>().CallEventOnTriggerButtonAction();
                }
        }

        public void StartObjective(string objectiveID)
        {
                MMEventManager.TriggerEvent(new ObjectiveEvent(ObjectiveEventTypes.SetNewObjective, objectiveID, true));
        }
        public void CompleteObjective(string objectiveID)
        {
                MMEventManager.TriggerEvent(new ObjectiveEvent(ObjectiveEventTypes.ObjectiveCompleted, objectiveID, true));
        }
        public void StartIntroCutSceneGoSleep1()
        {
                MMEventManager.TriggerEvent(new InteractableIntroEvent(InteractableIntroEventTypes.StartIntroGoSleep));
        }
        public void StartIntroCutSceneGoSleep2()
        {
                MMEventManager.TriggerEvent(new InteractableIntroEvent(InteractableIntroEventTypes.StartIntroGoSleep2));
        }
        public void StartIntroCutScene1()
        {
                // Starts the ceremony cutscene first, then stops the in-game music.
                Singleton<CutScenesManager>.Instance.PlayCutscene(CutScenesID.ForestVillageCeremony);
                PersistentSingleton<SoundManager>.Instance.StopIngameMusic();
        }
        public void SetHaroAutoDialogOff()
        {
                // Looks the NPC up by name twice; when it is absent the call does nothing.
                if (GameObject.Find("NPC_Forest_BrotherHaroOld"))
                {
                        GameObject.Find("NPC_Forest_BrotherHaroOld").GetComponent<NPC_Forest_KidThrowingBall>().SetStateActivated();
                }
        }
        public void SetIntroKikoYoungState(int index)
        {
                // Only the first object carrying the tag is used, and the state machine is read
                // from its first child, so that object needs at least one child. When the
                // component is missing, the state is left unchanged.
                var t = MoreMountains.CorgiEngine.Helpers.FindObjectsByTag("Kiko_Past_Intro");
                if (t.Length > 0)
                {
                        var stateMachine = t[0].gameObject.transform.GetChild(0).GetComponent<NPC_KikoYoungIntro>();
                        if (stateMachine)
                        {
                                stateMachine.SetBrainState(index);
                        }
                }
        }
        public void SetWallJumpKikoYoungState(int index)
        {
                // Same lookup as SetIntroKikoYoungState, with a different tag and component.
                var t = MoreMountains.CorgiEngine.Helpers.FindObjectsByTag("Kiko_Past_WallJumpTutorial");
                if (t.Length > 0)
                {
                        var stateMachine = t[0].gameObject.transform.GetChild(0).GetComponent<NPC_KikoYoungWallJumpTutorial>();
                        if (stateMachine)
                        {
                                stateMachine.SetBrainState(index);
                        }
                }
        }
        public void InvokeActivationGameEvent(string activationGameEventName)
        {
                try
                {
                        // Enum.Parse is case-sensitive and needs an exact member name. Any
                        // exception inside the try, whether from parsing or from triggering the
                        // event, is caught and logged instead of propagating.
                        MMEventManager.TriggerEvent(new ActivationGameEvent((ActivationGameEventType)Enum.Parse(typeof(ActivationGameEventType), activationGameEventName)));
                }
                catch (Exception)
                {
                        Debug.LogErrorFormat("Parse: Can't convert {0} to enum, please check the spelling.", activationGameEventName);
                }
        }

        public void StopAllDialogs()
        {
                var flowChart = PersistentSingleton<GameManager>.Instance.Flowchart;
                // Stops every running block, but only when the GameManager holds a Flowchart.
                if (flowChart != null)
                {
                        flowChart.StopAllBlocks();
                }
        }

}
