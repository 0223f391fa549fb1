/*
 * Drives a lava surface on top of the shared FluidManager simulation. Start tints the surface line
 * yellow. FixedUpdate pauses the bubble particles and skips every update while BGLevelManager
 * reports a time freeze; otherwise it resumes the bubbles, advances a material timer and runs the
 * base physics, smoothing and mesh passes. CreateHeat builds a strip of quads above the surface
 * from the same _xpositions and _ypositions arrays the base simulation uses, and UpdateHeatMeshes
 * later reshapes those quads, so CreateHeat must run first. InvokeSplash has an empty body, so
 * contact with the lava adds no wave and spawns no particles.
 */
using MoreMountains.CorgiEngine;
using UnityEngine;
using Random = UnityEngine.Random;


public class LavaManager : FluidManager
{
    public float PlayerImpact = 0.04f;
    public float MaximumSizeOfWave = 2;

    [Header("Lava Freeze")] 
    public bool IsFrozen = false;
    public bool IsPhysicsEnabled = false;
    
    [Header("Water Splash")]
    public GameObject Splash;
    public float SplashVerticalOffset;

    [Header("Waves While Swimming")]
    public float SizeOfWavesWhenSwimming = 2.5f;
    [Range(0, 10)]
    public int MinimumNumberOfParticlesInSplash = 7;
    public int NumberOfParticlesMultiplier = 15;
    public int MaximumNumberOfParticles = 100;
    [Range(0, 3)]
    public float MinimumSpeedOfParticlesInSplash = 1;
    public float MaximumSpeedOfParticlesInSplash = 10;
    public float LifeTimeMultipler = 0.07f; // The bigger this value the longer lifetimes for drops
    int _noOfParticles;

    [Header("Lava Heat")] 
    public GameObject HeatMesh;
    public float HeightOfHeat = 1;
    public bool isHeatDistortionEnabled = true;
    public float HeatDistortionSpeed = 1;
    public float HeatBottomOffset = -0.5f;
    public Material HeatMaterial;

    [Header("Lava Bubbles")] 
    public ParticleSystem LavaBubles;
    public float BubblesVerticalOffset;

    /// <summary>
    /// Seconds of unfrozen fixed steps. It stops growing during a time freeze because FixedUpdate
    /// returns before adding to it.
    /// </summary>
    float _counter = 0f;
    /// <summary>
    /// Parallel to _meshesHeat, one entry per heat segment. Both stay null until CreateHeat runs.
    /// </summary>
    GameObject [] _meshobjectsHeat;
    Mesh [] _meshesHeat;
    
    public override void Start()
    {
        base.Start();
        // Needs a LineRenderer on this object. The surface line is yellow at both ends and drawn
        // at sorting order 0.
        gameObject.GetComponent<LineRenderer>().startColor = Color.yellow;
        gameObject.GetComponent<LineRenderer>().endColor = Color.yellow;
        gameObject.GetComponent<LineRenderer>().sortingOrder = 0;
    }

    public void SetPositionOfBubbles()
    {
        // Puts the bubble emitter at the horizontal middle of the fluid, near its bottom. For
        // example, width 10, depth 4 and offset 0.5 give (5, -3.5, 0).
        LavaBubles.gameObject.transform.localPosition = new Vector3(WidthOfFluid / 2, -(DepthOfFluid) + BubblesVerticalOffset,0);
        ParticleSystem.ShapeModule shape = LavaBubles.shape;
        // The radius is half the width less 5% of the width, so emission stays inside the edges. A
        // width of 10 gives 5 - 0.5 = 4.5.
        shape.radius = (WidthOfFluid/2) - (WidthOfFluid*0.05f);
    }
    
    public void CreateHeat(float Width, float Height)
    {
        // Truncates, and overwrites the base NumberOfMeshes. For example, width 10 with
        // MeshFrequency 0.5 gives 20 quads and 21 vertex columns.
        NumberOfMeshes = (int)(Width/MeshFrequency);
        int numberOfMeshes = NumberOfMeshes;
        int numberOfVerticies;

        _meshobjectsHeat = new GameObject[numberOfMeshes];
        _meshesHeat = new Mesh[numberOfMeshes];

        numberOfVerticies = numberOfMeshes + 1;
        // Flattens the surface heights and spaces x evenly from 0 to Width (0, 0.5, ..., 10 in the
        // example). It writes into the base arrays, which must hold at least numberOfMeshes + 1
        // entries.
        for (int i = 0; i < numberOfVerticies; i++)
        {
            _ypositions[i] = 0;
            _xpositions[i] = Width*i/numberOfMeshes;
        }

        for (int i = 0; i < numberOfMeshes; i++)
        {
            _meshesHeat[i] = new Mesh();
                
            Vector3[] vertices2 = new Vector3[4];
            // The top edge sits Height above the bottom edge. The bottom edge sits half a line
            // width above the surface point.
            vertices2[0] = new Vector3(_xpositions[i], _ypositions[i] + FluidTopLineWidth / 2 + Height, 0);
            vertices2[1] = new Vector3(_xpositions[i+1], _ypositions[i+1] + FluidTopLineWidth / 2 + Height, 0);
            vertices2[2] = new Vector3(_xpositions[i], _ypositions[i] + FluidTopLineWidth / 2, 0);
            vertices2[3] = new Vector3(_xpositions[i+1], _ypositions[i+1] + FluidTopLineWidth / 2, 0);

            Vector2[] uvs2 = new Vector2[4];
            // Each quad takes its own slice of the u range, so one texture spans the whole strip.
            // Quad 3 of 20 gets u from 0.15 to 0.2. v runs from 0 at the bottom to 1 at the top.
            float uvpos1 = (1.0f / numberOfMeshes) * i;
            float uvpos2 = (1.0f / numberOfMeshes) * (i+1);
            uvs2[0] = new Vector2(uvpos1, 1);
            uvs2[1] = new Vector2(uvpos2, 1);
            uvs2[2] = new Vector2(uvpos1, 0);
            uvs2[3] = new Vector2(uvpos2, 0);
  
            // Two triangles, 0-1-3 and 3-2-0, cover the quad using the vertex order top-left,
            // top-right, bottom-left, bottom-right.
            int [] tris2 = new int[] { 0, 1, 3, 3, 2, 0 };
            _meshesHeat[i].vertices = vertices2;
            _meshesHeat[i].uv = uvs2;
            _meshesHeat[i].triangles = tris2;

            // The HeatMesh prefab needs a MeshFilter and a MeshRenderer. Each clone is parented at
            // local zero, so the quad vertices are read in this object's local space.
            _meshobjectsHeat[i] = Instantiate(HeatMesh, Vector3.zero, Quaternion.identity);
            _meshobjectsHeat[i].GetComponent<MeshFilter>().mesh = _meshesHeat[i];
            _meshobjectsHeat[i].transform.parent = gameObject.transform;
            _meshobjectsHeat[i].transform.localPosition = new Vector3(0, 0);

            _meshobjectsHeat[i].GetComponent<MeshRenderer>().material = HeatMaterial;
        }
    }

    public override void InvokeSplash(float positionOfSplash, float velocityoOfPlayer, bool isSwimming, float directionModifier)
    {
        
    }

    public override void FixedUpdate()
    {
        // During a freeze the whole step is skipped, base simulation included. The next unfrozen
        // step restarts bubbles that were paused.
        if (BGLevelManager.Instance != null && BGLevelManager.Instance.IsTimeFreezeActivated)
        {
            if (LavaBubles.isPlaying)
            {
                LavaBubles.Pause();
            }
            return;
        }
        if (LavaBubles.isPaused)
        {
            LavaBubles.Play();
        }
        
        base.FixedUpdate();

        _counter += Time.fixedDeltaTime;
        // Passes the accumulated time to a float property on the fluid material.
        FluidMaterial.SetFloat("Vector1_EFFD6F76", _counter);
        
        UpdatePhysics();
        SmoothingPasses();
        UpdateMeshes();
    }

    public void UpdateHeatMeshes()
    {
        // Needs CreateHeat to have run first. Only the vertices are replaced, so the UVs and
        // triangles from CreateHeat are kept. The top edge stays at a fixed height, while the
        // bottom edge follows each surface point plus HeatBottomOffset.
        for (int i = 0; i < _meshesHeat.Length; i++)
        {
            Vector3[] vertices2 = new Vector3[4];

            vertices2[0] = new Vector3(_xpositions[i], FluidTopLineWidth + HeightOfHeat, 0);
            vertices2[1] = new Vector3(_xpositions[i + 1], FluidTopLineWidth + HeightOfHeat, 0);
            vertices2[2] = new Vector3(_xpositions[i], _ypositions[i] + FluidTopLineWidth + HeatBottomOffset, 0);
            vertices2[3] = new Vector3(_xpositions[i + 1], _ypositions[i + 1] + FluidTopLineWidth + HeatBottomOffset, 0);

            _meshesHeat[i].vertices = vertices2;
        }
    }
}
