/*
 * LanternOn only shows the light area. LanternOff also turns off the linked energy lantern. The
 * arena controller calls LanternOff on every lantern when the fight restarts.
 */
using MoreMountains.CorgiEngine;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;

public class TormentorArenaLantern : MonoBehaviour
{
    [SerializeField] private Light2D _light;
    [SerializeField] private float _offRadius;
    [SerializeField] private float _onRadius;
    [SerializeField] private GameObject _lightArea;
    [SerializeField] private EnergyLightLantern _energyLantern;

    public void LanternOn() 
    {
        _lightArea.SetActive(true);
    }

    public void LanternOff()
    {
        _energyLantern.TurnOff();
        _lightArea.SetActive(false);
    }
}
