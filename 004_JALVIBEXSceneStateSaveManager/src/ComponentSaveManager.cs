using UnityEngine;

namespace JALVIBEX.SceneStateSaveManager
{
   /// <summary>
   /// Very Preliminary implementation of a component saver.
   /// </summary>
   [ExecuteInEditMode]
   public class ComponentSaveManager : MonoBehaviour
   {
      /// <summary>
      /// The body is empty, so calling this changes no state.
      /// </summary>
      public static void Update()
      {

      }
   }
}
