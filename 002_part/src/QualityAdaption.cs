using UnityEngine;

/// <summary>
/// Scene component for adapting quality at run time. JALVIBEXQuality only keeps a reference slot for
/// it; no member is used.
/// </summary>
public class QualityAdaption : MonoBehaviour
{
}
