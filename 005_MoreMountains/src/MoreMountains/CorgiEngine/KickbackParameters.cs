/*
 * Named kickback presets, each a force vector with x as the horizontal part and y as the vertical
 * part. The presets are static shared instances, so a change to one field, such as
 * StompKickbackEffect, is seen by every user of that preset.
 */
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class KickbackParameters
    {
        public Vector2 KickbackForce;
        /// <summary>
        /// Not set by the constructor, so it stays null unless assigned later.
        /// </summary>
        public GameObject StompKickbackEffect;
        
        public KickbackParameters(Vector2 kickbackForce)
        {
            KickbackForce = kickbackForce;
        }
        
        /// <summary>
        /// NoKickback has zero force in both directions.
        /// </summary>
        public static KickbackParameters NoKickback = new KickbackParameters(new Vector2(x: 0, y: 0));
        public static KickbackParameters DefaultKickback = new KickbackParameters(new Vector2(x: 3.2f, y: 1));
        public static KickbackParameters RollKickback = new KickbackParameters(new Vector2(x: 1.2f, y: 0));
        /// <summary>
        /// StompKickback, StompHighKickback and UpOnlyKickback hold equal vectors but are separate
        /// objects, so changing one leaves the others as they are.
        /// </summary>
        public static KickbackParameters StompKickback = new KickbackParameters(new Vector2(x: 0, y: 4));
        public static KickbackParameters StompHighKickback = new KickbackParameters(new Vector2(x: 0, y: 4));
        public static KickbackParameters UpOnlyKickback = new KickbackParameters(new Vector2(x: 0, y: 4));
        public static KickbackParameters IceBlockUpKickback = new KickbackParameters(new Vector2(x: 0, y: 0.06f));
        public static KickbackParameters PlatformHitKickback = new KickbackParameters(new Vector2(x: 3.2f, y: 1f));
        public static KickbackParameters ButtonMegastompKickback = new KickbackParameters(new Vector2(x: 0, y: 7.6f));
        public static KickbackParameters SmallKickback = new KickbackParameters(new Vector2(x: 0, y: 0.5f));
        public static KickbackParameters SideOnlyKickback = new KickbackParameters(new Vector2(x: 5.2f, y: 0));
        public static KickbackParameters EnemyMegaStompKickback = new KickbackParameters(new Vector2(x: 0, y: 2.5f));
        public static KickbackParameters DashKickback = new KickbackParameters(new Vector2(x: 4.5f, y: 1));
        public static KickbackParameters StompSmallKickback = new KickbackParameters(new Vector2(x: 0, y: 1.5f));
        public static KickbackParameters SmallUpOnlyKickback = new KickbackParameters(new Vector2(x: 0, y: 2f));
    }
}
