/// <summary>
/// Declares no members, so attaching it changes no behaviour by itself.
/// </summary>
public class DebugGameObject : UnityEngine.MonoBehaviour
{
}
