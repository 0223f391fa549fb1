/*
 * Plays a particle effect when a Corgi Engine game event reports a malfunctioning time freeze, and
 * only listens for such events while the component is enabled.
 */
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.CorgiEngine;

public class ConduitMalfunctionTimeFreeze : MonoBehaviour, MMEventListener<CorgiEngineGameEvent>
{
    [SerializeField] private ParticleSystem _PFX;

    private void OnEnable()
    {
        this.MMEventStartListening();
    }
    
    private void OnDisable()
    {
        this.MMEventStopListening();
    }
    public void OnMMEvent(CorgiEngineGameEvent eventType)
    {
        // Events with any other game method are ignored.
        if (eventType.GameMethod == GameMethods.MalfunctioningTimeFreeze)
        {
            Debug.Log("DEV !!! DETECTED TIME MALFUNCTION");
            _PFX.Play(true);
        }
    }
}
