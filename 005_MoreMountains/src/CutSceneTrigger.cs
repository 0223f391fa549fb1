/*
 * One-shot trigger. When a collider tagged PickupTag enters or stays inside, it asks
 * CutScenesManager to play the configured cutscene, then deactivates its own GameObject, which
 * stops further trigger callbacks.
 */
using MoreMountains.Tools;
using UnityEngine;

public class CutSceneTrigger : MonoBehaviour
{
    [SerializeField] private CutScenesID cutsceneID;
    
    public string PickupTag = "Player";

    public void OnTriggerEnter2D(Collider2D other)
    {
        if (other.transform.CompareTag(PickupTag))
        {
            Play();
        }
    }
    
    public void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.transform.CompareTag(PickupTag))
        {
            Play();
        }
    }

    public void Play()
    {
        Singleton<CutScenesManager>.Instance.PlayCutscene(cutsceneID);
        
        gameObject.SetActive(false);
    }

}
