/*
 * Component for a lightning end object; its SetActive method has no effect.
 */
using UnityEngine;
using MoreMountains.Tools;

public class HazardLightningEndObject : MonoBehaviour
{
    public void SetActive()
    {
    }
}
