/*
 * On leaving the trigger, records the checkpoint to use in the next scene, then looks up the
 * level's name by its enum value and loads the scene with "wrapper" appended. The checkpoint is
 * stored before the load starts.
 */
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// Teleport class
    /// </summary>
    public class BGGotoDifferentLevel : InteractableItem
    {
        [Header("Destination Level")]
        /// the level the player will be teleported to
        public Levels Level;

        public string CheckpointName;


        public override void CustomEventOnTriggerExit()
        {
            PersistentSingleton<GameManager>.Instance.SetGateNameInDifferentScene(CheckpointName);
            string levelName = PersistentSingleton<GameManager>.Instance.GetLevelNameById((int)Level);
            PersistentSingleton<GameManager>.Instance.GoToLevel(levelName + "wrapper");
        }
    }
}
