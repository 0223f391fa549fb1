// Namespaces that files import while no type of theirs is used.

/// <summary>
/// MonoBehaviour helpers (the singletons live in the global namespace).
/// </summary>
namespace JALVIBEX.ExtendedMonoBehaviours
{
}

/// <summary>
/// GOG Galaxy helpers. Inside JALVIBEX this name hides the SDK's namespace Galaxy, so a file there that
/// names "Galaxy.Api" aliases Galaxy to global::Galaxy.
/// </summary>
namespace JALVIBEX.Galaxy
{
}
