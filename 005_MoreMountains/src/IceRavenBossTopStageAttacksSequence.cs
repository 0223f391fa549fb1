/*
 * Serializable data for one top-phase stage: an ordered array of attacks, each of which can be
 * limited to a single play, tracked by the Played flag.
 */
using UnityEngine;


[System.Serializable]
public class IceRavenBossTopStageAttacksSequence
{
    public AttacksPair[] AttacksSequence;

    [System.Serializable]
    public class AttacksPair
    {
        public IceRavenBossTopAttacks RavenAttack;
        public bool PlayOnlyOnce; 
        public bool Played;

        public bool CanPlay()
        {
            if(PlayOnlyOnce && Played)
            {
                return false;
            }
            return true; 
        }
    }
}
