/*
 * Plays the dissolve effect over _teleportTime seconds to show the object teleporting in or out.
 * Teleport starts a coroutine that picks the dissolve direction from teleportIn and then waits for
 * that same duration.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

public class GrandmasterTeleport : MonoBehaviour
{
    [SerializeField] private DissolveEffect _dissolveEffect;
    [SerializeField] private float _teleportTime = 0.5f;
    
    /// <summary>
    /// Editor context-menu action that sets the dissolve value straight to 0.
    /// </summary>
    [ContextMenu("DEBUG")]
    public void te()
    {
        _dissolveEffect.SetDissolveValue(0.0f);
    }
    
    public void Teleport(bool teleportIn)
    {
        StartCoroutine(Teleport_Coroutine(teleportIn));
    }

    private IEnumerator Teleport_Coroutine(bool teleportIn)
    {
        if (teleportIn)
        {
            _dissolveEffect.Dissolve(_teleportTime, false);
        }
        else
        {
            _dissolveEffect.Dissolve(_teleportTime, true);
        }

        yield return new WaitForSeconds(_teleportTime);
    }
}
