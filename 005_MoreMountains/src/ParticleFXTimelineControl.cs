/*
 * Gives timeline signals a way to start and stop the assigned particle system.
 */
using UnityEngine;

public class ParticleFXTimelineControl : MonoBehaviour
{
  public ParticleSystem _particleSystem;
  public void Play()
  {
    _particleSystem.Play();
  }

  public void Stop()
  {
    // Stops emitting on this system and its children while letting particles already alive fade
    // out.
    _particleSystem.Stop(true, ParticleSystemStopBehavior.StopEmitting);
  }
}
