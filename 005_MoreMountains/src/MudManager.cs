/*
 * Drives a mud surface on the shared FluidManager simulation. Start adds a MudDetector to each
 * descendant named "Trigger" and softens the base spring settings by MudSlowMotion. InvokeSplash,
 * called from those detectors, maps a local x to the nearest surface point, pushes that point's
 * velocity down and spawns a timed copy of the Splash particle object sized by the impact speed.
 * FixedUpdate does nothing during a BGLevelManager time freeze; otherwise it runs the base step,
 * advances a material timer and runs the physics, smoothing and mesh passes.
 */
using MoreMountains.CorgiEngine;
using UnityEngine;
using Random = UnityEngine.Random;


public class MudManager : FluidManager
{
    [Header("Mud Freeze")] 
    public bool IsFrozen = false;
    public bool IsPhysicsEnabled = false;

    
    [Header("Mud Splash")]
    public GameObject Splash;
    public float SplashVerticalOffset;
    
    int _noOfParticles;
    
    [Header("Mudness - modify in edit Mode")]
    [Range(0, 10)]
    public float MudSlowMotion = 1;
    
    public float PlayerImpact = 0.04f;
    public float MaximumSizeOfWave = 2;
    
    [Header("Waves While Walking")]
    public float SizeOfWavesWhenWalking = 2.5f;
    [Range(0, 10)]
    public int MinimumNumberOfParticlesInSplash = 7;
    public int NumberOfParticlesMultiplier = 15;
    public int MaximumNumberOfParticles = 100;
    [Range(0, 3)]
    public float MinimumSpeedOfParticlesInSplash = 1;
    public float MaximumSpeedOfParticlesInSplash = 10;
    public float LifeTimeMultipler = 0.07f; // The bigger this value the longer lifetimes for drops

    float _counter = 0f;
    
    public override void Start()
    {
        base.Start();
        // The search includes this object itself. Each match gets one new detector every time
        // Start runs.
        foreach (Transform item in gameObject.transform.GetComponentsInChildren<Transform>())
        {
            if (item.gameObject.name.Equals("Trigger"))
            {
                item.gameObject.AddComponent<MudDetector>();
            }
        }

        gameObject.GetComponent<LineRenderer>().textureMode = LineTextureMode.Tile;

        // Applied once, so later changes have no effect. A value of 2 halves SpringConstant and
        // Spread and doubles Damping; 1 leaves them unchanged.
        SpringConstant /= MudSlowMotion;
        Damping *= MudSlowMotion;
        Spread /= MudSlowMotion;
    }
    
    public override void InvokeSplash(float positionOfSplash, float velocityoOfPlayer, bool isSwimming, float directionModifier)
    {
        // Positions outside the surface are ignored.
        if (positionOfSplash >= _xpositions[0] && positionOfSplash <= _xpositions[_xpositions.Length - 1])
        {
            positionOfSplash = positionOfSplash - _xpositions[0]; //to make Position be within Fluids Scope

            // Rounds to the nearest point. With 21 points spanning 0 to 10, a splash at 3.3 gives
            // round(20 * 0.33) = 7.
            var index = Mathf.RoundToInt((_xpositions.Length - 1) * (positionOfSplash / (_xpositions[_xpositions.Length - 1] - _xpositions[0])));
            
            var absolutVelocity = Mathf.Abs(velocityoOfPlayer);
            
            // Any speed above the limit becomes -MaximumSizeOfWave whatever its sign, so 5 and -5
            // both become -2. absolutVelocity keeps the unclamped size.
            if(absolutVelocity > MaximumSizeOfWave)
            {
                velocityoOfPlayer = -MaximumSizeOfWave;
            }
            
            // With the defaults, a clamped -2 adds -0.08, and the next line subtracts another
            // 0.0075.
            _velocities[index] += velocityoOfPlayer * PlayerImpact; //Walking

            _velocities[index] -= SizeOfWavesWhenWalking * 0.003f;  //Walking

            var particleSystemMain = Splash.GetComponent<ParticleSystem>().main;
            // Lifetime is 1 second plus the speed times the multiplier, so a speed of 5 gives
            // 1.35.
            var particleLifetime = 1 + absolutVelocity*LifeTimeMultipler;

            particleSystemMain.startLifetime = particleLifetime;
            
            // Speeds below 0.1 use the minimum, speeds above the maximum use the maximum, and
            // anything between uses the raw speed.
            if(absolutVelocity < 0.1)
            {
                particleSystemMain.startSpeedMultiplier = MinimumSpeedOfParticlesInSplash;
            }
            else if(MaximumSpeedOfParticlesInSplash < absolutVelocity)
            {
                particleSystemMain.startSpeedMultiplier = MaximumSpeedOfParticlesInSplash;
            }
            else
            {
                particleSystemMain.startSpeedMultiplier = absolutVelocity; 
            }
            
            // Edits the Splash object's own modules before cloning, so the clone starts with these
            // values.
            ParticleSystem.EmissionModule emission = Splash.GetComponent<ParticleSystem>().emission;
            ParticleSystem.Burst burst = emission.GetBurst(0);

            // Slow impacts use the minimum count. Otherwise the count comes from the clamped
            // velocity, so -5 clamps to -2 and gives (int)(2 * 15 + 1) = 31, capped at
            // MaximumNumberOfParticles.
            if(absolutVelocity < 0.2)
            {
                burst.count = MinimumNumberOfParticlesInSplash;
            }
            else
            {
                _noOfParticles = (int)(Mathf.Abs(velocityoOfPlayer) * NumberOfParticlesMultiplier + 1);
                
                if(_noOfParticles > MaximumNumberOfParticles)
                {
                    _noOfParticles = MaximumNumberOfParticles;
                }
                
                burst.count = _noOfParticles;
            }
            
            emission.SetBurst(0, burst);
            emission.burstCount = 1;

            particleSystemMain.startLifetime = particleLifetime;

            // Built in this object's local space at depth 1, then applied as localPosition after
            // parenting.
            Vector3 position = new Vector3(_xpositions[index], _ypositions[index] + SplashVerticalOffset, 1);

            GameObject splashObject = Instantiate(Splash, position, Splash.transform.rotation);
            splashObject.transform.parent = gameObject.transform;
            splashObject.transform.localPosition = position;

            // The extra 0.3 seconds lets the last particles finish before the object is removed.
            Destroy(splashObject, particleLifetime + 0.3f);
        }
    }

   public override void FixedUpdate()
    {
       // Returns before the base step, so waves and the material timer both stop during a freeze.
       if (BGLevelManager.Instance != null && BGLevelManager.Instance.IsTimeFreezeActivated)
       {
           return;
       }
       
       base.FixedUpdate();
       
       _counter += Time.fixedDeltaTime;
       FluidMaterial.SetFloat("Vector1_EFFD6F76", _counter);
       
       UpdatePhysics();
       SmoothingPasses();
       UpdateMeshes();
   }
}
