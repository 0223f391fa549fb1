/*
 * Allows a transition only after TeleportCooldown seconds have passed since the
 * AIShadowBigDarkener on this object last teleported, read on each Decide; without that component
 * it is always false.
 */
using JALVIBEX;
using DG.Tweening;
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class AIDecisionDarkenerTeleportCooldown : AIDecision
    {
        public float TeleportCooldown = 1.5f;

        protected AIShadowBigDarkener _darkener;
        protected override void Start()
        {
            _darkener = this.gameObject.GetComponent<AIShadowBigDarkener>();
            base.Start();
        }
        public override bool Decide()
        {
            return EvaluateTime();
        }

        protected virtual bool EvaluateTime()
        {
            if (_darkener == null)
            {
                return false;
            }
            // Strictly greater: with LastTeleportTime 10 and cooldown 1.5, Time.time must exceed
            // 11.5.
            return (Time.time > _darkener.LastTeleportTime + TeleportCooldown);
        }
    }
}
