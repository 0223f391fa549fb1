/*
 * Decides whether this AI is within Distance of any bomb in the first player's
 * BGCharacterHandleWeapon.ActiveBombs list. OnEnterState starts a BufferDelay window during which
 * the answer is false. The player's weapon handler is looked up again whenever it is missing.
 */
using UnityEngine;
using MoreMountains.Tools;
using JALVIBEX;

namespace MoreMountains.CorgiEngine
{
    public class AIDecisionDistanceToBomb : AIDecision
    {
        public float Distance;
        public float BufferDelay;
        public Color GizmoColor = Colors.Green;

        protected float _startTime;
        protected BGCharacter _character;
        protected BGCharacterHandleWeapon _characterHandleWeapon;


        public override void Initialization()
        {
            base.Initialization();
            _character = base.GetComponent<BGCharacter>();
            _characterHandleWeapon = LevelManager.Instance.Players[0].gameObject.GetComponent<BGCharacterHandleWeapon>();
        }
        public override bool Decide()
        {
            return EvaluateDistance();
        }

        protected bool EvaluateDistance()
        {
            // This early exit, like the missing-handler one, returns false without touching
            // Result.
            if (Time.time - _startTime < BufferDelay)
            {
                return (false);
            }

            if (_characterHandleWeapon == null)
            {
                _characterHandleWeapon = LevelManager.Instance.Players[0].gameObject.GetComponent<BGCharacterHandleWeapon>();
            }

            if (_characterHandleWeapon == null)
            {
                return (false);
            }

            Result = false;
            // Returns on the first bomb within Distance, inclusive; with no active bombs the loop
            // is skipped and Result stays false.
            for (int i = 0; i < _characterHandleWeapon.ActiveBombs.Count; i++)
            {
                GameObject mine = _characterHandleWeapon.ActiveBombs[i];

                float distance = Vector3.Distance(this.transform.position, mine.transform.position);

                // A brain without a Target ends the check as false, but only once at least one
                // bomb is listed.
                if (_brain.Target == null)
                {   
                    return (false);
                }

                if (distance <= Distance)
                {
                    Result = true;
                    return (Result);
                }
            }
            return Result;
        }

        protected void OnDrawGizmos()
        {
            // Radii of 0.5 or less draw no gizmo.
            if (Distance >0.5f)
            {
                Gizmos.color = GizmoColor;
                Gizmos.DrawWireSphere(base.transform.position, Distance);
            }
        }

        public override void OnEnterState()
        {
            base.OnEnterState();
            _startTime = Time.time;
        }
    }
}
