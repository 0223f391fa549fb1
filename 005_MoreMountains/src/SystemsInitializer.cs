/*
 * On Awake, initializes the GameManager singleton and then the BGInputManager singleton, in that
 * order.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.EventSystems;

public class SystemsInitializer : MonoBehaviour
{
   private void Awake()
   {
      Initialize();
   }

   public void Initialize()
   {
      PersistentSingleton<GameManager>.Instance.Initialize();
      PersistentSingleton<BGInputManager>.Instance.Initialize();
   }
}
