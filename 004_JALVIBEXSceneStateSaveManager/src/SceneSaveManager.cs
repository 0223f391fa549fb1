using System;
using System.Collections.Generic;
using UnityEngine;

namespace JALVIBEX.SceneStateSaveManager
{
   using Object = UnityEngine.Object;

   /// <summary>
   /// Add this component to any scene's root 
   /// to enable state save for scene objects.
   /// </summary>
   public class SceneSaveManager : MonoBehaviour
   {
      private static SceneSaveManager m_Instance;
      private const string DEFAULT_MODE = "Disabled";
      public string m_Mode;
      public bool showSaveManager;
      /// <summary>
      /// Each entry pairs one scene object with its active state and an importance flag.
      /// </summary>
      public List<GameobjectSaveData> m_SceneObjects;
   }

   /// <summary>
   /// A data class that contains scene objects 
   /// and their active states.
   /// </summary>
   [Serializable]
   public class GameobjectSaveData
   {
      /// <summary>
      /// Fields start as null and false until assigned.
      /// </summary>
      public GameObject m_GameObject = default;
      public bool m_Enabled = default;
      public bool m_Important = default;
   }
}
