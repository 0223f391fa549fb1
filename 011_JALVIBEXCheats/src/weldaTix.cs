/*
 * Static entry point that forwards cheat menu requests to a single weldaTixCanvas. The Label,
 * Button, field, slider, toggle and Space calls go through the Canvas property, which finds or
 * creates the canvas on first use. IsShowing, StopDrawing and SendInputAction read m_Canvas
 * directly, so they never create one. Draw can only show a tab that already exists when it runs,
 * so controls are added before it is called.
 */
using JALVIBEX.UI;
using System;
using System.Linq;

namespace JALVIBEX.Cheats
{
    /// <summary>
    /// Static front end for one weldaTixCanvas. Each call that reaches the canvas checks m_Canvas
    /// for null first, so with no canvas it does nothing.
    /// </summary>
    public static class weldaTix
    {
        #region Variables

        /// <summary>
        /// Resource path passed to Resources.Load, and also the name given to the fallback
        /// GameObject.
        /// </summary>
        private const string CANVAS_PATH = "CheatsCanvas";

        /// <summary>
        /// Cached canvas. Until the Canvas property assigns it, IsShowing returns false and
        /// StopDrawing and SendInputAction do nothing.
        /// </summary>
        private static weldaTixCanvas m_Canvas = null;

        /// <summary>
        /// The canvas in the scene, else one made from the CANVAS_PATH resource, else a bare canvas
        /// object when the resource is missing.
        /// </summary>
        private static weldaTixCanvas Canvas
        {
            get
            {
                if (m_Canvas == null)
                {
                    // Search order: an active instance already in the scene, then the resource
                    // prefab, then a new GameObject with the component added.
                    m_Canvas = UnityEngine.Object.FindObjectOfType<weldaTixCanvas>();
                    if (m_Canvas == null)
                    {
                        weldaTixCanvas prefab = UnityEngine.Resources.Load<weldaTixCanvas>(CANVAS_PATH);
                        m_Canvas = prefab != null ? UnityEngine.Object.Instantiate(prefab) : new UnityEngine.GameObject(CANVAS_PATH).AddComponent<weldaTixCanvas>();
                    }
                }
                return m_Canvas;
            }
        }

        /// <summary>
        /// Is the cheat canvas being shown?
        /// </summary>
        public static bool IsShowing
        {
            // Reads the cached field instead of Canvas, so querying state never creates a canvas.
            get { return m_Canvas != null && m_Canvas.CanvasShowing; }
        }

        #endregion

        #region Public

        public static void Draw()
        {
            // UpdateTab runs before the canvas is enabled, so the active tab's page and first
            // selected control are ready when it appears; if no tab exists yet it changes nothing.
            Canvas.UpdateTab();
            Canvas.OpenCloseUI(true);
        }

        /// <summary>
        /// Stop cheat canvas from drawing
        /// </summary>
        public static void StopDrawing()
        {
            if (m_Canvas != null)
                m_Canvas.OpenCloseUI(false);
        }

        /// <summary>
        /// Every Add call names a tab, and "General" is used when none is given; a tab name not
        /// seen before creates a new tab.
        /// </summary>
        public static void Label(string a_Text, string a_Tab = "General")
        {
            Canvas.AddLabel(a_Text, a_Tab);
        }

        public static void Button(string a_Text, Action a_Callback, string a_Tab = "General")
        {
            Canvas.AddButton(a_Text, a_Callback, a_Tab);
        }
        
        public static void IntField(string a_Text, Func<int> a_Int, Action<int> a_Callback, string a_Tab = "General")
        {
            Canvas.AddIntField(a_Text, a_Int, a_Callback, a_Tab);
        }

        public static void IntSlider(string a_Text, Func<int> a_Int, Action<int> a_Callback, int a_MinValue, int a_MaxValue, string a_Tab = "General")
        {
            Canvas.AddIntSlider(a_Text, a_Int, a_Callback, a_MinValue, a_MaxValue, a_Tab);
        }

        public static void FloatField(string a_Text, Func<float> a_Float, Action<float> a_Callback, string a_Tab = "General")
        {
            Canvas.AddFloatField(a_Text, a_Float, a_Callback, a_Tab);
        }

        public static void FloatSlider(string a_Text, Func<float> a_Float, Action<float> a_Callback, float a_MinValue, float a_MaxValue, string a_Tab = "General")
        {
            Canvas.AddFloatSlider(a_Text, a_Float, a_Callback, a_MinValue, a_MaxValue, a_Tab);
        }

        public static void StringField(string a_Text, Func<string> a_String, Action<string> a_Callback, string a_Tab = "General")
        {
            Canvas.AddStringField(a_Text, a_String, a_Callback, a_Tab);
        }

        public static void Toggle(string a_Text, Func<bool> a_Bool, Action<bool> a_Callback, string a_Tab = "General")
        {
            Canvas.AddToggle(a_Text, a_Bool, a_Callback, a_Tab);
        }

        public static void Space(string a_Tab = "General")
        {
            Canvas.AddSpace(a_Tab);
        }

        public static void SendInputAction(UIInputAction a_Action)
        {
            if(m_Canvas != null)
            {
                m_Canvas.SendInputAction(a_Action);
            }
        }

        #endregion
    }
}
