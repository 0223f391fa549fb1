/*
 * Draws a waterfall as a single quad covering the full width and height under this object, using a
 * shared material with a given sorting layer and order. Start spawns the quad and places a mist
 * emitter at the top centre and mist and drop emitters at the bottom centre. FixedUpdate then
 * scrolls the material's distortion and wave offsets and starts or stops the bottom mist and drops
 * to match their flags. Nothing on the mesh moves after spawn; all motion comes from the material
 * offsets and particles.
 */
using MoreMountains.Tools;
using UnityEngine;
public class Waterfall2 : MonoBehaviour
{
    [Header("WaterFall - Size - Set during edit mode")]
    [SerializeField] public float WidthOfWaterFall = 30.0f;
    [SerializeField] public float HeightOfWaterFall = 5.0f;
    [HideInInspector] public float HandleRadious = 0.05f;
    [HideInInspector] public float EditorSnapping = 0.08f;
    public Material WaterDistortionMaterial;
    [Header("Water (Pattern ONLY)")]
    public bool isWaterPatternScrolling = true;
    public float WaterPatternScrollSpeed = 10;    
    [Range(0,0.5f)]
    public bool isWaterPatternDistortionEnabledToScroll = true;
    public float WaterPatternDistortionSpeed = 1;    
    Vector2 _distortionScrollIncrement = new Vector2(0, 0);
   
   
    [Header("Waterfall Effects")]
    public bool MistEnabled = true;
    public bool WaterDropsEnabled = true;
    public ParticleSystem TopMist;
    public ParticleSystem Mist;
    public ParticleSystem WaterDrops;
        

    GameObject _waterFallGameObject;
    Mesh _waterFallMesh;
  
    float _waterLevelScrollIncrement;
    float _patternScrollIncrement;
    public GameObject Watermesh;
    [HideInInspector] public int SortingLayerID;
    [HideInInspector] public int SortingOrder;
    
 
    // Start is called before the first frame update
    void Start()
    {
        SpawnWaterFall(WidthOfWaterFall, HeightOfWaterFall);
        InitializeMist();
        InitializeWaterDrops();
    }
    public void InitializeMist()
    {
        Mist.gameObject.transform.position = new Vector3(transform.position.x + WidthOfWaterFall/2, transform.position.y - HeightOfWaterFall, 0);
        var Mistshape = Mist.shape;
        Mistshape.radius = WidthOfWaterFall/4;
        // The top mist emitter sits at the waterfall's top edge with the same radius as the bottom
        // mist, a quarter of the width.
        TopMist.gameObject.transform.position = new Vector3(transform.position.x + WidthOfWaterFall/2, transform.position.y, 0);
        Mistshape = TopMist.shape;
        Mistshape.radius = WidthOfWaterFall/4;
    }
    public void InitializeWaterDrops()
    {
        WaterDrops.gameObject.transform.position = new Vector3(transform.position.x + WidthOfWaterFall/2, transform.position.y - HeightOfWaterFall, 0);
        var Dropshape = WaterDrops.shape;
        Dropshape.radius = WidthOfWaterFall/2;
    }
    /// <summary>
    /// The quad's top edge is at local y 0 and it hangs down by Depth, with UVs covering the whole
    /// texture once.
    /// </summary>
    public void SpawnWaterFall(float Width, float Depth)
    {
        _waterFallGameObject = new GameObject();

        _waterFallMesh = new Mesh();
        Vector3[] vertices = new Vector3[4];
        vertices[0] = new Vector3(0, 0, 0);
        vertices[1] = new Vector3(Width, 0, 0);
        vertices[2] = new Vector3(0, -Depth, 0);
        vertices[3] = new Vector3(Width, -Depth, 0);

        Vector2[] uvs = new Vector2[4];
        uvs[0] = new Vector2(0, 1);
        uvs[1] = new Vector2(1, 1);
        uvs[2] = new Vector2(0, 0);
        uvs[3] = new Vector2(1, 0);

        int[] triangles = new int[]{ 0, 1, 3, 3, 2, 0};

        _waterFallMesh.vertices = vertices;
        _waterFallMesh.uv = uvs;
        _waterFallMesh.triangles = triangles;


        // Spawned at the origin, then parented and reset to local zero so the vertices are
        // measured from this object's position.
        _waterFallGameObject = Instantiate(Watermesh, Vector3.zero,Quaternion.identity);
        _waterFallGameObject.GetComponent<MeshFilter>().mesh = _waterFallMesh;

        _waterFallGameObject.transform.parent = transform;
        _waterFallGameObject.transform.localPosition = Vector3.zero;
        _waterFallGameObject.GetComponent<MeshRenderer>().material = WaterDistortionMaterial;
        // The sorting layer and order come from the hidden fields as they are when Start runs;
        // later changes are not applied.
        _waterFallGameObject.GetComponent<MeshRenderer>().sortingLayerID = SortingLayerID;
        _waterFallGameObject.GetComponent<MeshRenderer>().sortingOrder = SortingOrder;
        
    }
    
    /// <summary>
    /// Offsets grow by fixedDeltaTime/20 × speed per step and wrap to zero once past 1000, after
    /// that step's value has been sent to the material. The pattern offset drives
    /// _Wave1PatternOffset.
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
            WaterDistortionMaterial.SetFloat("_Wave1PatternOffset",_patternScrollIncrement);
            if(_patternScrollIncrement > 1000)
            {
                _patternScrollIncrement = 0;
            }
        }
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
    }
}
