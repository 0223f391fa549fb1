/*
 * Holds a debug-mode flag in a persistent singleton. The inspector sets its starting value, and
 * SetDebugModeEnabled can change it at runtime.
 */
using UnityEngine;
using MoreMountains.Tools;

public class DebugManager : PersistentSingleton<DebugManager>
{
    [SerializeField]
    private bool _debugLevel = default;
    public bool IsDebugMode { get => _debugLevel; }

    protected override void Awake()
    {
        base.Awake();
    }

    public void SetDebugModeEnabled(bool enabled)
    {
        _debugLevel = enabled;
    }
}
