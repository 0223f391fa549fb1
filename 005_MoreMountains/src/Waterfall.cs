/*
 * Builds and animates a 2D waterfall out of many thin quad meshes parented under this object: a
 * row of narrow top strips across the width and a stack of full-width body strips down the height,
 * all drawn with one shared material. Start derives the strip counts from the size and spacing
 * fields, spawns the top and body meshes, and places the mist and drop particle systems at the
 * bottom centre. Each FixedUpdate advances the material's scroll offsets and starts or stops the
 * particles to match their flags. It then recomputes the top edge heights and the body side x
 * positions from two summed sine waves each, and rewrites the vertices. The position arrays are
 * shared between the wave code and both mesh update methods, and they exist only after Start has
 * run.
 */
using MoreMountains.Tools;
using UnityEngine;
public class Waterfall : MonoBehaviour
{
    [Header("WaterFall - Size - Set during edit mode")]
    [SerializeField] public float WidthOfWaterFall = 30;
    [SerializeField] public float HeightOfWaterFall = 5;
    public float HeightOfTop = 0.15f;
    public float FrequencyOfSidesMeshes = 0.15f;
    public float FrequencyOfTopMeshes = 0.15f;
    [ReadOnly] public int _numberOfSidesMeshes = 10;
    [ReadOnly] public int _numberOfTopMeshes = 10;
    [HideInInspector]  public float HandleRadious = 0.05f;
    [HideInInspector]  public float EditorSnapping = 0.08f;
    public Material WaterDistortionMaterial;
    [Header("Water (Pattern ONLY)")]
    public bool isWaterPatternScrolling = true;
    public float WaterPatternScrollSpeed = 10;    
    [Range(0,0.5f)]
    public bool isWaterPatternDistortionEnabledToScroll = true;
    public float WaterPatternDistortionSpeed = 1;    
    Vector2 _distortionScrollIncrement = new Vector2(0, 0);

    [Header("Waterfall Idle Waves Top")]
    public bool isIdleWavesTopEnabled = true;
    [Range(0,0.1f)]
    public float SizeOfWavesTop1 = 0.1f;
    [Range(0,5f)]
    public float NumberOfWavesTop1 = 0.1f;
    [Range(0,10f)]
    public float SpeedOfWavesTop1 = 0.1f;
    [Range(0,0.1f)]
    public float SizeOfWavesTop2 = 0.1f;
    [Range(0,5f)]
    public float NumberOfWavesTop2 = 0.1f;
    [Range(0,10f)]
    public float SpeedOfWavesTop2 = 0.1f;

    [Header("Waterfall Idle Waves on Side")]
    public bool isIdleWavesSideEnabled = true;  
    [Header("Left Side")]
    [Range(0,0.1f)]
    public float SizeOfWavesLeft1 = 0.1f;
    [Range(0,5f)]
    public float NumberOfWavesLeft1 = 0.1f;
    [Range(0,10f)]
    public float SpeedOfWavesLeft1 = 0.1f;
    [Range(0,0.1f)]
    public float SizeOfWavesLeft2 = 0.1f;
    [Range(0,5f)]
    public float NumberOfWavesLeft2 = 0.1f;
    [Range(0,10f)]
    public float SpeedOfWavesLeft2 = 0.1f;

    [Header("Right Side")]
    [Range(0,0.1f)]
    public float SizeOfWavesRight1 = 0.1f;
    [Range(0,5f)]
    public float NumberOfWavesRight1 = 0.1f;
    [Range(0,10f)]
    public float SpeedOfWavesRight1 = 0.1f;
    [Range(0,0.1f)]
    public float SizeOfWavesRight2 = 0.1f;
    [Range(0,5f)]
    public float NumberOfWavesRight2 = 0.1f;
    [Range(0,10f)]
    public float SpeedOfWavesRight2 = 0.1f;

    [Header("Waterfall Effects")]
    public bool MistEnabled = true;
    public bool WaterDropsEnabled = true;
    public ParticleSystem Mist;
    public ParticleSystem WaterDrops;

    public GameObject Watermesh;
    float[] _xTopLinePositions;
    float[] _yTopLinePositions;
    float[] _xBodyLeftPositions;
    float[] _xBodyRightPositions;
    float[] _yBodyPositions;
    GameObject[] _meshobjectsTopLine;
    Mesh[] _meshesTopLine;
    GameObject[] _meshobjectsBody;
    Mesh[] _meshesBody;
    float _waterLevelScrollIncrement;
    float _patternScrollIncrement;
    
 
    // Start is called before the first frame update
    void Start()
    {
        // Integer truncation sets the strip counts, e.g. height 5 / 0.15 = 33.3 gives 33 body
        // strips and width 30 / 0.15 = 200 gives 200 top strips; both spacing fields must be above
        // zero.
        _numberOfSidesMeshes = (int)(HeightOfWaterFall/FrequencyOfSidesMeshes);
        _numberOfTopMeshes= (int)(WidthOfWaterFall/FrequencyOfTopMeshes);
        
        SpawnTopOfWaterFall(WidthOfWaterFall, HeightOfTop);
        // The body gets the remaining height so it starts right under the top strip, e.g. 5 - 0.15
        // = 4.85.
        SpawnBodyWaterFall(WidthOfWaterFall, HeightOfWaterFall-HeightOfTop);
        InitializeMist();
        InitializeWaterDrops();
    }
    public void InitializeMist()
    {
        // Mist is centred horizontally at the waterfall's bottom edge, in world space, with z
        // fixed at -1.
        Mist.gameObject.transform.position = new Vector3(transform.position.x + WidthOfWaterFall/2, transform.position.y - HeightOfWaterFall, -1);
        var Mistshape = Mist.shape;
        Mistshape.radius = WidthOfWaterFall/4;
    }
    public void InitializeWaterDrops()
    {
         WaterDrops.gameObject.transform.position = new Vector3(transform.position.x + WidthOfWaterFall/2, transform.position.y - HeightOfWaterFall, -1);
        var Dropshape = WaterDrops.shape;
        // The drops emitter radius is twice the mist radius, so it spans the full width where the
        // mist spans half.
        Dropshape.radius = WidthOfWaterFall/2;
    }
    /// <summary>
    /// Needs _numberOfTopMeshes set first, which Start does; the Watermesh prefab must carry a
    /// MeshFilter and a MeshRenderer.
    /// </summary>
    public void SpawnTopOfWaterFall(float Width, float DepthofTop)
    {
        int MeshToInstantiate = _numberOfTopMeshes;
        int VertexCount = MeshToInstantiate + 1;
        
        _xTopLinePositions = new float[VertexCount];
        _yTopLinePositions = new float[VertexCount];

        _meshobjectsTopLine = new GameObject[MeshToInstantiate];
        _meshesTopLine = new Mesh[MeshToInstantiate];

        for (int i = 0; i < VertexCount; i++)
        {
            _yTopLinePositions[i] = 0;
            // Evenly spaced columns, e.g. width 30 with 200 strips gives x = 0, 0.15, 0.30 … 30.
            _xTopLinePositions[i] = Width * i /MeshToInstantiate; 
        }
        for (int i = 0; i < MeshToInstantiate; i++)
        {
            _meshesTopLine[i] = new Mesh();

            Vector3[] vertices = new Vector3[4];
            vertices[0] = new Vector3(_xTopLinePositions[i], 0, 0);
            vertices[1] = new Vector3(_xTopLinePositions[i+1], 0, 0);
            vertices[2] = new Vector3(_xTopLinePositions[i], -DepthofTop, 0);
            vertices[3] = new Vector3(_xTopLinePositions[i+1], -DepthofTop, 0);

            Vector2[] uvs = new Vector2[4];
            // U runs 0 to 1 across the whole width, so each strip takes its own slice of the
            // texture.
            float xMapPoint = 1f/MeshToInstantiate * i;
            float xMapPointNext = 1f/MeshToInstantiate * (i+1);
            uvs[0] = new Vector2(xMapPoint, 1);
            uvs[1] = new Vector2(xMapPointNext, 1);
            // V drops from 1 by the top's share of the total height, e.g. 1 - 0.15/5 = 0.97, so
            // the top strips sample the upper 3% of the texture.
            uvs[2] = new Vector2(xMapPoint, 1-DepthofTop/HeightOfWaterFall);
            uvs[3] = new Vector2(xMapPointNext, 1-DepthofTop/HeightOfWaterFall);

            // Two triangles, 0-1-3 and 3-2-0, cover the quad whose corners are top-left,
            // top-right, bottom-left, bottom-right.
            int[] triangles = new int[]{ 0, 1, 3, 3, 2, 0};

            _meshesTopLine[i].vertices = vertices;
            _meshesTopLine[i].uv = uvs;
            _meshesTopLine[i].triangles = triangles;

            // The copy is spawned at the origin, then parented and reset to local zero so the
            // mesh's vertex coordinates are measured from this object's position.
            _meshobjectsTopLine[i] = Instantiate(Watermesh, Vector3.zero,Quaternion.identity);
            _meshobjectsTopLine[i].GetComponent<MeshFilter>().mesh = _meshesTopLine[i];

            _meshobjectsTopLine[i].transform.parent = transform;
            _meshobjectsTopLine[i].transform.localPosition = Vector3.zero;
            _meshobjectsTopLine[i].GetComponent<MeshRenderer>().material = WaterDistortionMaterial;
           
        }
    }
    public void SpawnBodyWaterFall(float Width, float Height)
    {   
        int MeshToInstantiate = _numberOfSidesMeshes;
        int VertexCount = MeshToInstantiate + 1;

        _xBodyLeftPositions = new float[VertexCount];
        _xBodyRightPositions = new float[VertexCount];
        _yBodyPositions = new float[VertexCount];

        _meshobjectsBody = new GameObject[MeshToInstantiate];
        _meshesBody = new Mesh[MeshToInstantiate];
        for (int i = 0; i < VertexCount; i++)
        {
            _xBodyLeftPositions[i] = 0;
            _xBodyRightPositions[i] = Width;
            // Rows start at -HeightOfTop and step down, e.g. with 4.85 over 33 strips, row 0 is at
            // -0.15 and row 33 is at -5.0, the waterfall's full height.
            _yBodyPositions[i] = -i * Height/MeshToInstantiate - HeightOfTop; 
        }
        for (int i = 0; i < MeshToInstantiate; i++)
        {
            _meshesBody[i] = new Mesh();

            Vector3[] vertices = new Vector3[4];
            vertices[0] = new Vector3(_xBodyLeftPositions[i], _yBodyPositions[i], 0);
            vertices[1] = new Vector3(_xBodyRightPositions[i], _yBodyPositions[i], 0);
            vertices[2] = new Vector3(_xBodyLeftPositions[i+1], _yBodyPositions[i+1], 0);
            vertices[3] = new Vector3(_xBodyRightPositions[i+1], _yBodyPositions[i+1], 0);

            Vector2[] uvs = new Vector2[4];
            // V continues where the top strip's texture slice ended, e.g. row 0 gives 0.97 and row
            // 33 gives 0.97 - 33*4.85/(33*5) = 0.
            float yMapPoint = 1 - HeightOfTop/HeightOfWaterFall - i * Height/(MeshToInstantiate*HeightOfWaterFall);
            float yMapPointNext = 1 - HeightOfTop/HeightOfWaterFall - (i+1) * Height/(MeshToInstantiate*HeightOfWaterFall);

            uvs[0] = new Vector2(0,yMapPoint);
            uvs[1] = new Vector2(1,yMapPoint);
            uvs[2] = new Vector2(0,yMapPointNext);
            uvs[3] = new Vector2(1,yMapPointNext);

            int[] triangles = new int[]{ 0, 1, 3, 3, 2, 0};

            _meshesBody[i].vertices = vertices;
            _meshesBody[i].uv = uvs;
            _meshesBody[i].triangles = triangles;

            _meshobjectsBody[i] = Instantiate(Watermesh, Vector3.zero,Quaternion.identity);
            _meshobjectsBody[i].GetComponent<MeshFilter>().mesh = _meshesBody[i];
            _meshobjectsBody[i].transform.parent = transform;
            _meshobjectsBody[i].transform.localPosition = Vector3.zero;
            _meshobjectsBody[i].GetComponent<MeshRenderer>().material = WaterDistortionMaterial;
        }
    }
    /// <summary>
    /// Only the vertex positions are replaced; UVs and triangles set at spawn stay. Body y values
    /// never change after spawn, so only the sides move.
    /// </summary>
    void UpdateBodyMeshes()
    {
        for (int i = 0; i < _meshesBody.Length; i++)
        {
             Vector3[] vertices = new Vector3[4];
            vertices[0] = new Vector3(_xBodyLeftPositions[i], _yBodyPositions[i], 0);
            vertices[1] = new Vector3(_xBodyRightPositions[i], _yBodyPositions[i], 0);
            vertices[2] = new Vector3(_xBodyLeftPositions[i+1], _yBodyPositions[i+1], 0);
            vertices[3] = new Vector3(_xBodyRightPositions[i+1], _yBodyPositions[i+1], 0);

            _meshesBody[i].vertices = vertices;
        }
    }
    /// <summary>
    /// The lower edge of every top strip sits on the body's first row (_yBodyPositions[0]), and its
    /// lower corners are held between that row's current left and right x. This keeps the top from
    /// sticking out past the waving body sides.
    /// </summary>
    void UpdateTopLineMeshes()
    {
        for (int i = 0; i < _meshesTopLine.Length; i++)
        {
             Vector3[] vertices = new Vector3[4];
             // The first strip's lower-left corner is always pinned to the body's left edge. If
             // there is only one top strip, this branch applies to it and the right edge is not
             // pinned.
             if (i==0)
            {
                vertices[0] = new Vector3(_xTopLinePositions[i], _yTopLinePositions[i], 0);
                vertices[1] = new Vector3(_xTopLinePositions[i+1], _yTopLinePositions[i+1], 0);

                vertices[2] = new Vector3(_xBodyLeftPositions[i], _yBodyPositions[0], 0);
                vertices[3] = new Vector3(_xTopLinePositions[i+1], _yBodyPositions[0], 0);
                if(_xTopLinePositions[i+1] < _xBodyLeftPositions[0]) 
                {
                    vertices[3] = new Vector3(_xBodyLeftPositions[i], _yBodyPositions[0], 0);
                }
            }
            else if(i==_meshesTopLine.Length-1)
            {
                vertices[0] = new Vector3(_xTopLinePositions[i], _yTopLinePositions[i], 0);
                vertices[1] = new Vector3(_xTopLinePositions[i+1], _yTopLinePositions[i+1], 0);

                vertices[2] = new Vector3(_xTopLinePositions[i], _yBodyPositions[0], 0);
                // The last strip's lower-right corner is always pinned to the body's right edge.
                vertices[3] = new Vector3(_xBodyRightPositions[0], _yBodyPositions[0], 0);
                if(_xTopLinePositions[i] > _xBodyRightPositions[0])
                {
                    vertices[2] = new Vector3(_xBodyRightPositions[0], _yBodyPositions[0], 0);
                }
            }
            else
            {
                vertices[0] = new Vector3(_xTopLinePositions[i], _yTopLinePositions[i], 0);
                vertices[1] = new Vector3(_xTopLinePositions[i+1], _yTopLinePositions[i+1], 0);

                // Middle strips keep their own column x unless it falls outside the body's top
                // row. The left and right clamps can both fire, and the right one wins.
                vertices[2] = new Vector3(_xTopLinePositions[i], _yBodyPositions[0], 0);
                vertices[3] = new Vector3(_xTopLinePositions[i+1], _yBodyPositions[0], 0);
                if(_xTopLinePositions[i] < _xBodyLeftPositions[0]) 
                {
                    vertices[2] = new Vector3(_xBodyLeftPositions[0], _yBodyPositions[0], 0);
                }
                if(_xTopLinePositions[i+1] < _xBodyLeftPositions[0]) 
                {
                    vertices[3] = new Vector3(_xBodyLeftPositions[0], _yBodyPositions[0], 0);
                }
                if(_xTopLinePositions[i] > _xBodyRightPositions[0])
                {
                    vertices[2] = new Vector3(_xBodyRightPositions[0], _yBodyPositions[0], 0);
                }
                if(_xTopLinePositions[i+1] > _xBodyRightPositions[0])
                {
                    vertices[3] = new Vector3(_xBodyRightPositions[0], _yBodyPositions[0], 0);
                }
            }

            _meshesTopLine[i].vertices = vertices;
        }
    }
    float _waveGenIncrement;
    float _waveGenIncrement2;
    /// <summary>
    /// The scroll offsets grow by fixedDeltaTime/20 × speed per step, e.g. 0.02/20 × 1 = 0.001, or
    /// 0.05 per second at 50 steps. They wrap to zero once past 1000, after that step's value has
    /// already been sent to the material.
    /// </summary>
    void FixedUpdate()
    {
        if(isWaterPatternDistortionEnabledToScroll)
        {
            _distortionScrollIncrement += new Vector2(Time.fixedDeltaTime / 20 * WaterPatternDistortionSpeed, Time.fixedDeltaTime / 20 * WaterPatternDistortionSpeed);
            WaterDistortionMaterial.SetFloat("_DistortionMapOffsetX",_distortionScrollIncrement.x);
            WaterDistortionMaterial.SetFloat("_DistortionMapOffsetY",_distortionScrollIncrement.y);
            if(_distortionScrollIncrement.x > 1000)
            {
                _distortionScrollIncrement = Vector2.zero;
            }
        }
        if(isWaterPatternScrolling)
        {
            _patternScrollIncrement += Time.fixedDeltaTime / 20 * WaterPatternScrollSpeed;
            WaterDistortionMaterial.SetFloat("_ColorPatternOffsetY",_patternScrollIncrement);
            if(_patternScrollIncrement > 1000)
            {
                _patternScrollIncrement = 0;
            }
        }
        // Play and Stop are called only when the flag and the current state disagree, so a running
        // system is not restarted every step.
        if(MistEnabled && ! Mist.isPlaying)
        {
            Mist.Play();
        }
        else if(!MistEnabled && Mist.isPlaying)
        {
            Mist.Stop();
        }
        if(WaterDropsEnabled && ! WaterDrops.isPlaying)
        {
            WaterDrops.Play();
        }
        else if(!WaterDropsEnabled && WaterDrops.isPlaying)
        {
            WaterDrops.Stop();
        }

        if(isIdleWavesTopEnabled)
        {
            // The top and side waves have separate timers, so turning one off freezes its phase
            // and shape while the other keeps moving.
            _waveGenIncrement += Time.fixedDeltaTime;
            for (int i = 0; i < _yTopLinePositions.Length; i++)
             {
                 // Height = Size1·sin(Number1·i·6.24/count + t·Speed1) +
                 // Size2·sin(Number2·i·6.24/count − t·Speed2). The phase across the line spans
                 // Number × 6.24 radians, and the second wave travels the opposite way. With both
                 // sizes at 0.1, points stay within ±0.2 of the rest line. Values are rewritten
                 // each step, not accumulated.
                 _yTopLinePositions[i] = SizeOfWavesTop1 * Mathf.Sin((NumberOfWavesTop1* i * 6.24f/_numberOfTopMeshes) + _waveGenIncrement * SpeedOfWavesTop1);
                 _yTopLinePositions[i] = _yTopLinePositions[i] + (SizeOfWavesTop2 * Mathf.Sin((NumberOfWavesTop2* i * 6.24f/_numberOfTopMeshes) + _waveGenIncrement * -SpeedOfWavesTop2));
     
             }
        }
        if(isIdleWavesSideEnabled)
        {
            _waveGenIncrement2 += Time.fixedDeltaTime;
            for (int i = 0; i < _xBodyLeftPositions.Length; i++)
             {
                 // The left side sways around x = 0 and the right side around WidthOfWaterFall,
                 // each with its own pair of waves using the same formula as the top.
                 _xBodyLeftPositions[i] = SizeOfWavesLeft1 * Mathf.Sin((NumberOfWavesLeft1 * i * 6.24f/_numberOfSidesMeshes) + _waveGenIncrement2 * SpeedOfWavesLeft1);
                 _xBodyLeftPositions[i] = _xBodyLeftPositions[i] + (SizeOfWavesLeft2 * Mathf.Sin((NumberOfWavesLeft2 * i * 6.24f/_numberOfSidesMeshes) + _waveGenIncrement2 * -SpeedOfWavesLeft2));

                 _xBodyRightPositions[i] = WidthOfWaterFall + SizeOfWavesRight1 * Mathf.Sin((NumberOfWavesRight1 * i * 6.24f/_numberOfSidesMeshes) + _waveGenIncrement2 * SpeedOfWavesRight1);
                 _xBodyRightPositions[i] = _xBodyRightPositions[i] +  (SizeOfWavesRight2 * Mathf.Sin((NumberOfWavesRight2 * i * 6.24f/_numberOfSidesMeshes) + _waveGenIncrement2 * -SpeedOfWavesRight2));
                

            }
        }

        // Both updates read the positions computed just above; the top line also reads the body's
        // row-0 side x, so both must run after the wave code.
        UpdateBodyMeshes();
        UpdateTopLineMeshes();
    }
}
