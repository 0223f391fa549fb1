/*
 * Keeps the crystal collector's upgrade level on the GameManager singleton and reads it through
 * two per-level tables: one gives the capacity, the other the radius of the MagnetShield's
 * CircleCollider2D. SetLevel stores the level, resizes the collider, then raises a GUI event.
 */
using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
    public class AncientInterfaceCrystalCollector : MonoBehaviour
    {
        public GameObject MagnetShield;

        /// <summary>
        /// Both arrays are indexed directly by the stored level, so only levels 0 to 2 are valid;
        /// any other value throws in either lookup.
        /// </summary>
        private int[] LevelCapacity = { 0, 10, 20 };
        private float[] MagnetRadius = { 0.16f, 2.56f, 2.56f };
        
        public int GetCurrentCapacity()
        {
            return LevelCapacity[PersistentSingleton<GameManager>.Instance.AncientInterfaceCrystalCollectorLevel];
        }

        public void SetLevel(int value)
        {
            PersistentSingleton<GameManager>.Instance.AncientInterfaceCrystalCollectorLevel = value;
            SetCrystalCollectorParameters();
            MMEventManager.TriggerEvent(new BGGUIEvent(BGGUIEventTypes.AncientInterfaceCrystalCollectorSetLevel));
        }

        private void SetCrystalCollectorParameters()
        {
            MagnetShield.GetComponent<CircleCollider2D>().radius = MagnetRadius[PersistentSingleton<GameManager>.Instance.AncientInterfaceCrystalCollectorLevel];
        }
    }
}
