/*
 * Switches an array of hiding platforms on or off together, calling each one in array order.
 * Restart turns them all off.
 */
using UnityEngine;
using MoreMountains.CorgiEngine;

public class GrandMasterArenaPlatformsController : MonoBehaviour
{
    [SerializeField] private PlatformChildrenHiding[] _hidingPlatforms;

    public void TurnPlatformsOn()
    {
        for (int i = 0; i < _hidingPlatforms.Length; i++)
        {
            _hidingPlatforms[i].TurnOn();   
        }
    }
    
    public void TurnPlatformsOff()
    {
        for (int i = 0; i < _hidingPlatforms.Length; i++)
        {
            _hidingPlatforms[i].TurnOff();   
        }
    }

    public void Restart()
    {
        TurnPlatformsOff();
    }
}
