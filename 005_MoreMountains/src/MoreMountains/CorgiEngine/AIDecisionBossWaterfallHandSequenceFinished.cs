/*
 * Reports true once the BossWaterfall on the same object says both its sequences are finished; if
 * that component was not found at initialization, the decision stays false.
 */
using JALVIBEX;
using MoreMountains.Tools;
using static MoreMountains.Tools.MMDebug;

namespace MoreMountains.CorgiEngine
{
    public class AIDecisionBossWaterfallHandSequenceFinished : AIDecision
    {
        private BossWaterfall _bossWaterfallHead;

        public override void Initialization()
        {
            _bossWaterfallHead = this.gameObject.GetComponent<BossWaterfall>();
        }
        public override bool Decide()
        {
            return CheckPathEnd();
        }
 


        protected bool CheckPathEnd()
        {
            return (_bossWaterfallHead && _bossWaterfallHead.IsBothSequenceFinished());
        }
    }
}
