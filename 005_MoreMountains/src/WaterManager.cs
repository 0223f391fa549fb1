/*
 * Water surface built on FluidManager that reacts to the player with splashes and swim waves and
 * scrolls a distortion map. Start attaches a WaterDetector to every child named "Trigger", and
 * those detectors call InvokeSplash. InvokeSplash maps the splash x position to the nearest
 * surface point, adds velocity there and, when the character is swimming, adds a bow wave around
 * it. It then places a pooled splash effect at that point. FixedUpdate scrolls the distortion
 * offsets before running the base step and the surface physics, smoothing and mesh updates.
 */
using UnityEngine;

public class WaterManager : FluidManager
{
    [Header("Water Splash")] public GameObject Splash;

    public float SplashVerticalOffset;

    public float PlayerImpact = 0.04f;

    public float MaximumSizeOfWave = 2f;

    [Header("Waves While Swimming")] public float SizeOfWavesWhenSwimming = 2.5f;

    [Header("Fluid Distortion - Initialise at beginning")]
    public bool isDistortionEnabled = true;

    public bool isFluidDistortionEnabledToScroll = true;
    public float FluidDistortionSpeed = 1f;
    [Range(0, 10)] public int MinimumNumberOfParticlesInSplash = 7;
    public int NumberOfParticlesMultiplier = 15;
    public int MaximumNumberOfParticles = 100;
    [Range(0, 3)] public float MinimumSpeedOfParticlesInSplash = 1f;
    public float MaximumSpeedOfParticlesInSplash = 10f;
    public float MinimumLifeTime = 0.5f;
    public float LifeTimeMultipler = 0.07f;
    private Vector2 _distortionScrollIncrement = new Vector2(0.0f, 0.0f);
    private int _noOfParticles;


    public override void Start()
    {
        base.Start();

        // Searches all descendants, including this object itself, by exact name, and copies the
        // splash delay into each new detector.
        foreach (var currentTransform in transform.GetComponentsInChildren<Transform>())
            if (currentTransform.gameObject.name.Equals("Trigger"))
                currentTransform.gameObject.AddComponent<WaterDetector>().SplashDelayInSec = SplashDelayInSeconds;
    }

    public override void InvokeSplash(float positionOfSplash, float velocityoOfPlayer, bool isSwimming,
        float directionModifier)
    {
        // Splashes outside the first-to-last surface point range are ignored entirely.
        if (positionOfSplash >= _xpositions[0] && positionOfSplash <= _xpositions[_xpositions.Length - 1])
        {
            positionOfSplash -= _xpositions[0];
            // Rounds to the nearest point. For example, 11 points spanning x 0 to 10 and a splash
            // at 3.4 give round(10 × 0.34) = 3.
            var indexOfWaterPartThatIsNeedToBeChanged = Mathf.RoundToInt((_xpositions.Length - 1) *
                                                                         (positionOfSplash /
                                                                          (_xpositions[_xpositions.Length - 1] -
                                                                           _xpositions[0])));

            // Any speed larger in magnitude than MaximumSizeOfWave is replaced by
            // -MaximumSizeOfWave; for example, -5 with a maximum of 2 becomes -2.
            if (Mathf.Abs(velocityoOfPlayer) > MaximumSizeOfWave) velocityoOfPlayer = -MaximumSizeOfWave;

            // Pushes the surface point by the scaled player speed.
            _velocities[indexOfWaterPartThatIsNeedToBeChanged] += velocityoOfPlayer * PlayerImpact;

            if (isSwimming)
            {
                // Points ahead get added weights 0.003, 0.006, 0.005 and 0.003 times the direction
                // and wave size, peaking two points away. For a size of 2.5 these are 0.0075,
                // 0.015, 0.0125 and 0.0075. The check keeps index + 4 within the array.
                if (_velocities.Length > indexOfWaterPartThatIsNeedToBeChanged + 4)
                {
                    _velocities[indexOfWaterPartThatIsNeedToBeChanged + 1] +=
                        directionModifier * SizeOfWavesWhenSwimming * 0.003f;
                    _velocities[indexOfWaterPartThatIsNeedToBeChanged + 2] +=
                        directionModifier * SizeOfWavesWhenSwimming * 0.006f;
                    _velocities[indexOfWaterPartThatIsNeedToBeChanged + 3] +=
                        directionModifier * SizeOfWavesWhenSwimming * 0.005f;
                    _velocities[indexOfWaterPartThatIsNeedToBeChanged + 4] +=
                        directionModifier * SizeOfWavesWhenSwimming * 0.003f;
                }

                // Points behind get the same weights subtracted. The index must exceed 3 so that
                // index - 4 stays at 0 or above.
                if (indexOfWaterPartThatIsNeedToBeChanged > 3)
                {
                    _velocities[indexOfWaterPartThatIsNeedToBeChanged - 1] -=
                        directionModifier * SizeOfWavesWhenSwimming * 0.003f;
                    _velocities[indexOfWaterPartThatIsNeedToBeChanged - 2] -=
                        directionModifier * SizeOfWavesWhenSwimming * 0.006f;
                    _velocities[indexOfWaterPartThatIsNeedToBeChanged - 3] -=
                        directionModifier * SizeOfWavesWhenSwimming * 0.005f;
                    _velocities[indexOfWaterPartThatIsNeedToBeChanged - 4] -=
                        directionModifier * SizeOfWavesWhenSwimming * 0.003f;
                }
            }

            // The splash effect is optional; if the pool returns nothing, only the surface
            // velocities change.
            var lFX = CFX_SpawnSystem.GetNextObject(Splash, true);
            if (lFX != null)
            {
                // Parented to the water and placed at the surface point's local position, raised
                // by SplashVerticalOffset, at z 1.
                var distortLocalPosition = new Vector3(_xpositions[indexOfWaterPartThatIsNeedToBeChanged],
                    _ypositions[indexOfWaterPartThatIsNeedToBeChanged] + SplashVerticalOffset, 1.0f);
                lFX.transform.parent = transform;
                lFX.transform.localPosition = distortLocalPosition;
            }
        }
    }


    public override void FixedUpdate()
    {
        if (isDistortionEnabled && isFluidDistortionEnabledToScroll)
        {
            // Both offsets grow by fixedDeltaTime / 20 × FluidDistortionSpeed each step, so they
            // stay equal.
            _distortionScrollIncrement +=
                new Vector2(Time.fixedDeltaTime / 20f * FluidDistortionSpeed, Time.fixedDeltaTime / 20f * FluidDistortionSpeed);
            FluidMaterial.SetFloat("_DistortionMapOffsetX", _distortionScrollIncrement.x);
            FluidMaterial.SetFloat("_DistortionMapOffsetY", _distortionScrollIncrement.y);

            // Wraps the offset back to zero once x passes 1000, so it does not grow without limit.
            if (_distortionScrollIncrement.x > 1000) _distortionScrollIncrement = Vector2.zero;
        }

        // The base step runs first, followed in order by the surface physics, smoothing and mesh
        // rebuild.
        base.FixedUpdate();

        UpdatePhysics();
        SmoothingPasses();
        UpdateMeshes();
    }
}
