/*
 * Start caches the light's radius and intensity. TurnFlickerOn widens the radius and enables the
 * color animation. TurnFlickerOff disables the animation and restores both cached values.
 */
using MoreMountains.CorgiEngine;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;

public class TormentorCrystal : MonoBehaviour
{
    [SerializeField] private LightColorAnimation _lightColorAnimation;
    [SerializeField] private Light2D _light;
    [SerializeField] private float _flickerLightRadius;

    private float _originalLightRadius;
    private float _originalLightIntensity;

    public void Start()
    {
        _originalLightIntensity = _light.intensity;
        _originalLightRadius = _light.pointLightOuterRadius;
    }

    public void TurnFlickerOn()
    {
        _light.pointLightOuterRadius = _flickerLightRadius;
        _lightColorAnimation.enabled = true;
    }

    public void TurnFlickerOff()
    {
        _lightColorAnimation.enabled = false;
        _light.pointLightOuterRadius = _originalLightRadius;
        _light.intensity = _originalLightIntensity;
    }
}
