/*
 * Measures how far this AI has moved from the brain's StartingPosition and turns that into a true
 * or false decision. OnEnterState stamps _startTime, and for BufferDelay seconds afterwards
 * EvaluateDistance returns false. After that the distance is either compared to Distance by
 * ComparisonMode, or, with UseMinimumDistance, tested against a per-axis box. OnDrawGizmos draws
 * the matching sphere or rectangle around the start point.
 */
using UnityEngine;
using MoreMountains.Tools;
using System;
using JALVIBEX;

namespace MoreMountains.CorgiEngine
{
    public class AIDecisionDistanceFromStartPoint : AIDecision
    {

        /// <summary>
        /// GreatherThan is inclusive (&gt;=); StrictlyGreaterThan is not.
        /// </summary>
        public enum ComparisonModes { StrictlyLowerThan, LowerThan, Equals, GreatherThan, StrictlyGreaterThan }

        public float Distance;
        public float MinHorizontalDistance;
        public float MinVerticalDistance;
        /// <summary>
        /// Seconds after entering the state during which the decision stays false.
        /// </summary>
        public float BufferDelay = 0.5f;

        public bool OnlyHorizontalDistance = false;
        public bool OnlyVerticalDistance = false;
        /// <summary>
        /// When true, the Only flags and ComparisonMode are ignored, and both axes must be strictly
        /// inside MinHorizontalDistance and MinVerticalDistance.
        /// </summary>
        public bool UseMinimumDistance = false;
        

        public ComparisonModes ComparisonMode = ComparisonModes.GreatherThan;

        public Color GizmoColor = Colors.Green;

        protected float _startTime;


        /// <summary>
        /// Returns true if the distance between the owner and the target are within the Distance param
        /// </summary>
        /// <returns></returns>
        public override bool Decide()
        {
            return EvaluateDistance();
        }

        /// <summary>
        /// Returns true if the distance between the owner and the target are within the Distance param
        /// </summary>
        /// <returns></returns>
        protected virtual bool EvaluateDistance()
        {
            // _startTime is only set in OnEnterState, so before the first entry it is 0 and the
            // buffer counts from game start.
            if (Time.time - _startTime < BufferDelay)
            {
                Result = false;
                return false;
            }

            // Example: start (0,0) and position (3,4) give distance 5, hDistance 3 and vDistance
            // 4.
            float distance = Vector3.Distance(this.transform.position, _brain.StartingPosition);
            float hDistance = Mathf.Abs(this.transform.position.x - _brain.StartingPosition.x);
            float vDistance = Mathf.Abs(this.transform.position.y - _brain.StartingPosition.y);

            // If both Only flags are set, vertical wins because it is assigned second.
            if (!UseMinimumDistance && OnlyHorizontalDistance)
            {
                distance = hDistance;
            }
            if (!UseMinimumDistance && OnlyVerticalDistance)
            {
                distance = vDistance;
            }

            Result = false;
            if (UseMinimumDistance)
            {
                // With the sample above and minimums of 5 and 5 the result is true; a horizontal
                // minimum of 3 fails because the test is strict.
                if ((hDistance < MinHorizontalDistance) && (vDistance < MinVerticalDistance))
                {
                    Result = true;
                }
            }
            else
            {
                // Only one mode can match, so at most one assignment runs; Equals needs exact
                // float equality.
                if (ComparisonMode == ComparisonModes.StrictlyLowerThan)
                {
                    Result = (distance < Distance);
                }

                if (ComparisonMode == ComparisonModes.LowerThan)
                {
                    Result = (distance <= Distance);
                }

                if (ComparisonMode == ComparisonModes.Equals)
                {
                    Result = (distance == Distance);
                }

                if (ComparisonMode == ComparisonModes.GreatherThan)
                {
                    Result = (distance >= Distance);
                }

                if (ComparisonMode == ComparisonModes.StrictlyGreaterThan)
                {
                    Result = (distance > Distance);
                }
            }

            return Result;
        }

        /// <summary>
        /// Every time we enter this state, we reset our start time
        /// </summary>
        public override void OnEnterState()
        {
            base.OnEnterState();
            _startTime = Time.time;
        }

        /// <summary>
        /// On Gizmos selected, we draw a circle around the owner
        /// </summary>
        protected void OnDrawGizmos()
        {
            Vector3 origin = this.transform.position;
            // When _brain is not set, the gizmo centers on the current position instead of the
            // start point.
            if (_brain)
            {
                origin = _brain.StartingPosition;
            }
            // The Only flags draw a thin 0.05-unit strip 2 * Distance long, UseMinimumDistance
            // draws a 2*MinHorizontal by 2*MinVertical rectangle, and otherwise a sphere of radius
            // Distance is drawn.
            if (UseMinimumDistance || OnlyVerticalDistance || OnlyHorizontalDistance)
            {
                Vector3 size = new Vector3(MinHorizontalDistance*2, MinVerticalDistance, 0);
                float minvDistance= MinVerticalDistance;
                float minhDistance = MinHorizontalDistance;
                if (UseMinimumDistance)
                {
                    size = new Vector3(MinHorizontalDistance * 2, MinVerticalDistance*2, 0);
                }
                else if (OnlyVerticalDistance)
                {
                    minvDistance = Distance;
                    size = new Vector3(0.05f, minvDistance * 2, 0);
                }
                else if (OnlyHorizontalDistance)
                {
                    minhDistance = Distance;
                    size = new Vector3(minhDistance * 2, 0.05f, 0);
                }

                MMDebug.DrawRectangle(origin, GizmoColor, size);
            }
            else
            {
                Gizmos.color = GizmoColor;
                Gizmos.DrawWireSphere(origin, Distance);
            }
        }
    }
}
