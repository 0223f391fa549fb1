/// <summary>
/// Empty class whose only behavior comes from its base, which takes this type as its type argument.
/// </summary>
public class AddressableAssetAPI : MonoBehaviourSingleton<AddressableAssetAPI>
{
}
