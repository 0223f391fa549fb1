using MoreMountains.Tools;


namespace MoreMountains.CorgiEngine
{
    /// <summary>
    /// Single Decision to know if Ai is following someone
    /// </summary>
    public class AIDecisionAIIsFollowing : AIDecision
    {
        
        /// <summary>
        /// Decide returns this flag unchanged. Other code must set it, since nothing here evaluates
        /// anything.
        /// </summary>
        [ReadOnly]
        public bool IsFollowing = false;

        public override bool Decide()
        {
            return IsFollowing;
        }
    }
}
