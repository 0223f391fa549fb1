/*
 * Serializable color set for one time-of-day period from StartTime to EndTime. It holds tints for
 * the background, clouds, back and front parallax layers, ambient and interior lighting, and the
 * character. It holds data only, edited in the inspector.
 */
using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
    [System.Serializable()]
    public class DayNightColor
    {
        public float StartTime = 0;
        public string Name = "";
        public Color BackgroundColor = Color.white;
        public Color CloudColor = Color.white;
        public Color ParallaxB4 = Color.white;
        public Color ParallaxB3 = Color.white;
        public Color ParallaxB2 = Color.white;
        public Color ParallaxB1 = Color.white;
        public Color ParallaxB0 = Color.white;
        public Color AmbientColor = Color.white;
        public Color InteriorColor = Color.white;
        public Color ParallaxF1 = Color.white;
        public Color Character = Color.white;
        public float EndTime = 0.1f;
    }
}
