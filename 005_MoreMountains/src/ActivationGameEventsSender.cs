/*
 * Turns an event name given as a string into an ActivationGameEventType and broadcasts it through
 * MMEventManager.
 */
using UnityEngine;

using MoreMountains.CorgiEngine;
using System;
using MoreMountains.Tools;

public class ActivationGameEventsSender : PersistentSingleton<ActivationGameEventsSender>
{
    public void SendEvent(string eventName)
    {
        try
        {
            // Enum.Parse is case-sensitive here and also accepts a numeric string. An unknown name
            // throws, and the error is logged below instead of being thrown to the caller.
            MMEventManager.TriggerEvent(new ActivationGameEvent((ActivationGameEventType) Enum.Parse(typeof(ActivationGameEventType), eventName)));
        }
        catch(Exception)
        {
            Debug.LogErrorFormat("Parse: Can't convert {0} to enum, please check the spelling.", eventName);
        }

        }
}
