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

        private const string CANVAS_PATH = "CheatsCanvas";

        private static weldaTixCanvas m_Canvas = null;

        /// <summary>
        /// Is the cheat canvas being shown?
        /// </summary>
        public static bool IsShowing
        {
            // False both when there is no canvas and when the canvas exists but its Canvas
            // component is disabled.
            get { return m_Canvas != null && m_Canvas.CanvasShowing; }
        }

        #endregion

        #region Public

        public static void Draw()
        {
        }

        /// <summary>
        /// Stop cheat canvas from drawing
        /// </summary>
        public static void StopDrawing()
        {
            if (m_Canvas != null)
                m_Canvas.OpenCloseUI(false);
        }

        public static void Label(string a_Text, string a_Tab = "General")
        {
        }

        public static void Button(string a_Text, Action a_Callback, string a_Tab = "General")
        {
        }
        
        public static void IntField(string a_Text, Func<int> a_Int, Action<int> a_Callback, string a_Tab = "General")
        {
        }

        public static void IntSlider(string a_Text, Func<int> a_Int, Action<int> a_Callback, int a_MinValue, int a_MaxValue, string a_Tab = "General")
        {
        }

        public static void FloatField(string a_Text, Func<float> a_Float, Action<float> a_Callback, string a_Tab = "General")
        {
        }

        public static void FloatSlider(string a_Text, Func<float> a_Float, Action<float> a_Callback, float a_MinValue, float a_MaxValue, string a_Tab = "General")
        {
        }

        public static void StringField(string a_Text, Func<string> a_String, Action<string> a_Callback, string a_Tab = "General")
        {
        }

        public static void Toggle(string a_Text, Func<bool> a_Bool, Action<bool> a_Callback, string a_Tab = "General")
        {
        }

        public static void Space(string a_Tab = "General")
        {
        }

        /// <summary>
        /// Input is dropped when no canvas exists; otherwise the canvas decides what the action
        /// does.
        /// </summary>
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
