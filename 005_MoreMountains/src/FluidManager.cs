/*
 * Builds and animates a 2D body of water. CreateFluid spaces a row of surface points evenly over
 * the width. It adds one quad mesh and one thin trigger for each gap between points, a
 * LineRenderer along the surface, and a trigger box over the whole area. The surface is a set of
 * damped springs held in parallel arrays of x, y, velocity and acceleration: UpdatePhysics
 * integrates them, SmoothingPasses spreads height differences to neighbours, and UpdateMeshes
 * copies the heights into the quads. FixedUpdate runs only SetConstrains, which scrolls the line
 * material, adds idle sine waves to the velocities and keeps the line's enabled state in step with
 * isTopLineEnabled.
 */
using UnityEngine;
using MoreMountains.Tools;

public class FluidManager : MonoBehaviour
{

	[Header("Fluid Physics - Behaviour")]
	//Change those variables to alter the behaviour of the water
	[Range(0.001f, 0.1f)]
	public float SpringConstant = 0.02f;
	[Range(0.001f, 0.2f)]
	public float Damping = 0.04f;
	[Range(0.0001f, 0.1f)]
	public float Spread = 0.05f;

	[Header("Fluid Physics - Size")]
	//Change those variables to alter the size of the fluid
	[SerializeField]
	public float WidthOfFluid = 4f;
	[SerializeField]
	public float DepthOfFluid = 2f;
	public float MeshFrequency = 0.15f;
	[ReadOnly]
	public int NumberOfMeshes = 10;
	[HideInInspector]
	public float HandleRadious = 0.05f;
	[HideInInspector]
	public float EditorSnapping = 0.08f;

    [Header("Fluid Top Line")]
    public bool isTopLineEnabled = true;
    public bool isTopLineEnabledToScroll = true;
    [Range(0.1f, 1)]
    public float FluidTopLineScrollSpeed = .2f;
    public bool isTopLineDistorted = true;
    public bool isTopLineWidthFixed = true;
    public float FluidTopLineWidth = 0.03f;

	[Header("Fluid Idle Waves")]
	public bool isIdleWavesEnabled = true;
	[Range(0.0001f, 0.01f)]
	public float SizeOfWaves1 = 0.005f;
	[Range(0.0001f, 0.01f)]
	public float SizeOfWaves2 = 0.005f;
	[Range(0, 10)]
	public float SpeedOfWaves1;
	[Range(0, 10)]
	public float SpeedOfWaves2;
	[Range(0, 10)]
	public float NumberOfWaves1;
	[Range(0, 10)]
	public float NumberOfWaves2;
	public float SplashDelayInSeconds = 0.1f;

	//Change those variables to alter the appearance of the water
	public bool HideEditor = false;
	public GameObject Fluidmesh;
	public Material FluidMaterial;
	public Material TopFluidLineMaterial;
    public GameObject ParentComponent;
	[HideInInspector]
	public LineRenderer FluidTopLine;

	/// <summary>
	/// One entry per surface point, column count plus one in all; index i is the left edge of
	/// column i and i+1 is its right edge.
	/// </summary>
	private float[] _accelerations; //particle param
	protected float[] _xpositions;  //particle param
    protected float[] _ypositions;  //particle param
    protected float[] _velocities;  //particle param

	/// <summary>
	/// One entry per column, that is, per gap between neighbouring surface points.
	/// </summary>
	private GameObject[] _meshobjects;
	private GameObject[] _colliders;
	private Mesh[] _meshes;
	private AnimationCurve _animationCurve;

	/// <summary>
	/// Timers in seconds, advanced by fixedDeltaTime in SetConstrains.
	/// </summary>
	private float _waveGenIncrement;
    private float _waterLevelScrollIncrement;

    //Runs when the level loads
    public virtual void Start()
	{
        CreateFluid(WidthOfFluid, DepthOfFluid);
	}

	//Create the fluid
	public void CreateFluid(float Width, float Bottom)
	{

		//Add the collider for the triggers
		gameObject.AddComponent<BoxCollider2D>();
		// Offset (Width/2, -1) with size (Width, 2) makes the trigger span local x 0 to Width and
		// y -2 to 0, just below the resting surface.
		gameObject.GetComponent<BoxCollider2D>().offset = new Vector2(Width / 2, -1);
		gameObject.GetComponent<BoxCollider2D>().size = new Vector2(Width, 2);
		gameObject.GetComponent<BoxCollider2D>().isTrigger = true;

		//Calculate number of samples to take
		NumberOfMeshes = (int)(Width / MeshFrequency);
		int meshCache = NumberOfMeshes;
		int edgeCount = meshCache + 1;

		//Add the Ftop line LineRenderer
		FluidTopLine  = gameObject.AddComponent<LineRenderer>();
		FluidTopLine.material = TopFluidLineMaterial;
		FluidTopLine.positionCount = edgeCount;
		FluidTopLine.useWorldSpace = false;

		//Declare all the variables
		_xpositions = new float[edgeCount];
		_ypositions = new float[edgeCount];
		_velocities = new float[edgeCount];
		_accelerations = new float[edgeCount];

		_meshobjects = new GameObject[meshCache];
		_meshes = new Mesh[meshCache];
		_colliders = new GameObject[meshCache];

		_animationCurve = new AnimationCurve();

		//Set the values of the variables
		for (int i = 0; i < edgeCount; i++)
		{
			_ypositions[i] = 0;
			// Even spacing from 0 to Width; with 26 columns over 4 units, each step is about
			// 0.154.
			_xpositions[i] = Width * i / meshCache;
            if (isTopLineDistorted) 
            {
                FluidTopLine.SetPosition(i, new Vector3(_xpositions[i], 0, 1));
            }
            else
            {
                // Raised by half the line width so the line's lower edge rests on the surface.
                FluidTopLine.SetPosition(i, new Vector3(_xpositions[i], FluidTopLineWidth / 2, 1));
            }
			_accelerations[i] = 0;
			_velocities[i] = 0;
			// Keys are added in the same order as the points, which lets UpdatePhysics move key i
			// for point i.
			_animationCurve.AddKey(_xpositions[i]/Width, _ypositions[i] + FluidTopLineWidth);
		}

		//Change the Ftop line thickness
        if(isTopLineWidthFixed)
        {
            FluidTopLine.startWidth = FluidTopLineWidth;
            FluidTopLine.endWidth = FluidTopLineWidth;
        }
        else
        {
            FluidTopLine.widthCurve = _animationCurve;
        }
			
		//Set the values for the meshes
		for (int i = 0; i < meshCache; i++)
		{
			_meshes[i] = new Mesh ();
			// Vertices 0 and 1 follow the surface heights, and 2 and 3 sit at -Bottom.
			Vector3[] vertices = new Vector3[4];
			vertices [0] = new Vector3 (_xpositions[i], _ypositions [i], 0);
			vertices [1] = new Vector3 (_xpositions[i+1], _ypositions [i+1], 0);
			vertices [2] = new Vector3 (_xpositions[i], -Bottom, 0);
			vertices [3] = new Vector3 (_xpositions[i+1], -Bottom, 0);

			Vector2[] uv = new Vector2[4];
			// Column i takes the i-th slice of the texture's u range, so the texture stretches
			// once across the whole width, with v going from 1 at the top to 0 at the bottom.
			float tx1 = ((1.0f / meshCache) * i);
			float tx2 = ((1.0f / meshCache) * (i + 1));
			uv[0] = new Vector2(tx1, 1.0f);
			uv[1] = new Vector2(tx2, 1.0f);
			uv[2] = new Vector2(tx1, 0);
			uv[3] = new Vector2(tx2, 0);

			// Two triangles, 0-1-3 and 3-2-0, cover the quad.
			int[] triangles = new int[] { 0, 1, 3, 3, 2, 0 };

			_meshes[i].vertices = vertices;
			_meshes[i].uv = uv;
			_meshes[i].triangles = triangles;

			// The prefab needs a MeshFilter and a MeshRenderer; each copy gets its own mesh and
			// the shared FluidMaterial.
			_meshobjects[i] = Instantiate(Fluidmesh, Vector3.zero, Quaternion.identity);
			_meshobjects[i].GetComponent<MeshFilter>().mesh = _meshes[i];
			_meshobjects[i].transform.parent = transform;
			_meshobjects [i].transform.localPosition = Vector3.zero;
			_meshobjects [i].GetComponent<MeshRenderer> ().material = FluidMaterial;

			//Create colliders
			_colliders[i] = new GameObject();
			_colliders[i].name = "Trigger";
			_colliders[i].AddComponent<BoxCollider2D>();
            _colliders[i].layer = LayerMask.NameToLayer("WithPlayerOnly");
            _colliders[i].transform.parent = transform;
			// Centred on the column at local y -0.5 and scaled to column width. With the box
			// offset of 0.4 and height of 0.2, the trigger covers y -0.2 to 0, a thin strip under
			// the column's surface.
			_colliders[i].transform.localPosition = new Vector3(Width *(i + 0.5f)/ meshCache, -0.5f, 0);
			_colliders[i].transform.localScale = new Vector3(Width / meshCache, 1, 1);
			_colliders[i].GetComponent<BoxCollider2D> ().isTrigger = true;
			_colliders[i].GetComponent<BoxCollider2D> ().offset = new Vector2(0, 0.4f);
			_colliders[i].GetComponent<BoxCollider2D> ().size = new Vector2(1, 0.2f);
		}
	}

	//Splash function
	public virtual void InvokeSplash(float positionOfSplash, float velocityoOfPlayer, bool isSwimming, float directionModifier)
    {
        
    }

	//Update the meshes
	public void UpdateMeshes()
	{
		// Rebuilds each quad from the current heights, with the bottom at -DepthOfFluid, the same
		// value Start passes to CreateFluid.
		for (int i = 0; i < _meshes.Length; i++)
		{
			Vector3[] vertices = new Vector3[4];
			vertices[0] = new Vector3(_xpositions[i], _ypositions[i], 0);
			vertices[1] = new Vector3(_xpositions[i + 1], _ypositions[i + 1], 0);
			vertices[2] = new Vector3(_xpositions[i], -DepthOfFluid, 0);
			vertices[3] = new Vector3(_xpositions[i + 1], -DepthOfFluid, 0);
			_meshes[i].vertices = vertices;
		}
	}

	/// <summary>
	/// Virtual so subclasses can add the physics, smoothing and mesh steps; here only SetConstrains
	/// runs each physics step.
	/// </summary>
	public virtual void FixedUpdate()
	{
		//Call the subroutines
		SetConstrains();
	}

	//Update the forces acting on the water
	public void UpdatePhysics()
	{
		for (int i = 0; i < _xpositions.Length; i++)
		{
			// Damped spring towards height 0: acceleration is -(SpringConstant*y + Damping*v).
			// With y 0.1, v 0 and the defaults, acceleration is -0.002.
			var force = SpringConstant * _ypositions[i] + _velocities[i] * Damping;
            _accelerations[i] = -force;
            // Position moves by the old velocity before the velocity takes the new acceleration,
            // so in that example y stays 0.1 this step and v becomes -0.002.
            _ypositions[i] += _velocities[i];
			_velocities[i] += _accelerations[i];
            if (isTopLineDistorted)
            {
                // Rounded to two decimals for the distorted line and to five otherwise; in the
                // second case half the line width is added so the line sits on the surface.
                FluidTopLine.SetPosition(i, new Vector3(_xpositions[i], (float)System.Math.Round(_ypositions[i], 2), 0));
            }
            else
            {
                FluidTopLine.SetPosition(i, new Vector3(_xpositions[i], (float)System.Math.Round(_ypositions[i] + FluidTopLineWidth/2d, 5), 0));
            }

            if (!isTopLineWidthFixed)
            {
                // Width at a point grows with a crest but never drops below FluidTopLineWidth,
                // since troughs are clamped to 0.
                Keyframe key = new Keyframe(_xpositions[i] / WidthOfFluid, Mathf.Max(0, _ypositions[i])+ FluidTopLineWidth);
                _animationCurve.MoveKey(i, key);
            }
        }
        if (isTopLineWidthFixed) 
        {
            FluidTopLine.startWidth = FluidTopLineWidth;
            FluidTopLine.endWidth = FluidTopLineWidth;
        }
        else {
            FluidTopLine.widthCurve = _animationCurve;
        }
    }

	//A simple loop to get the linerenderer to smooth
	public void SmoothingPasses()
	{
		// Eight passes per call. Each pass first finds, for every point, Spread times its height
		// difference to each neighbour and adds that to the neighbour's velocity; it then adds the
		// same amounts to the neighbours' heights.
		float[] leftDeltas = new float[_xpositions.Length];
		float[] rightDeltas = new float[_xpositions.Length];
		const int SMOOTHING_ITTERATIONS = 8;
		for (int j = 0; j < SMOOTHING_ITTERATIONS; j++)
		{
			for (int i = 0; i < _xpositions.Length; i++)
			{
				if (i > 0)
				{
					leftDeltas[i] = Spread * (_ypositions[i] - _ypositions[i - 1]);
					_velocities[i - 1] += leftDeltas[i];
				}
				if (i < _xpositions.Length - 1)
				{
					rightDeltas[i] = Spread * (_ypositions[i] - _ypositions[i + 1]);
					_velocities[i + 1] += rightDeltas[i];
				}
				
			}
			// Heights change only after every delta of the pass is known, so each delta uses
			// heights from the start of the pass. For example, y[i] 0.1 beside y[i-1] 0 with
			// Spread 0.05 lifts y[i-1] by 0.005.
			for (int i = 0; i < _xpositions.Length; i++)
			{
				if (i > 0)
					_ypositions[i - 1] += leftDeltas[i];
				if (i < _xpositions.Length - 1)
					_ypositions[i + 1] += rightDeltas[i];
			}
		}
	}

	//Scrolls the top line and adds idle waves to the fluid
	public void SetConstrains()
	{
        
        //Change the lineRendere material offset to simulate flowing water
        if (isTopLineEnabledToScroll)
        {
            // Counts only while scrolling is on. Past FluidTopLineScrollSpeed seconds, the
            // material's x offset jumps to a random value between -1 and 1 and the count restarts,
            // so a smaller value means more frequent jumps.
            _waterLevelScrollIncrement += Time.fixedDeltaTime;
        }

        if (_waterLevelScrollIncrement > FluidTopLineScrollSpeed)
        {
            TopFluidLineMaterial.mainTextureOffset = new Vector2(Random.Range(-1.0f, 1.0f),0);
            _waterLevelScrollIncrement = 0;
        }

        //Idle manipulation
		if (isIdleWavesEnabled)
		{
			_waveGenIncrement += Time.fixedDeltaTime;
			for (int j = 0; j < _xpositions.Length; j++)
			{
				// Adds two sine waves to every point's velocity. Across the full width, the phase
				// advances by NumberOfWaves times 6.24 radians, and the opposite signs on the
				// speeds send the two waves in opposite directions.
				_velocities[j] += SizeOfWaves1 * Mathf.Sin(NumberOfWaves1 * j *6.24f / NumberOfMeshes + _waveGenIncrement * SpeedOfWaves1);
				_velocities[j] += SizeOfWaves2 * Mathf.Sin(NumberOfWaves2 * j *6.24f / NumberOfMeshes + _waveGenIncrement * -SpeedOfWaves2);
			}
		}
        
        // Changes the LineRenderer only when its state differs from isTopLineEnabled.
        if (isTopLineEnabled == true && FluidTopLine.enabled == false)
		{
			FluidTopLine.enabled = true;
		}
		else if (isTopLineEnabled == false && FluidTopLine.enabled == true)
		{
			FluidTopLine.enabled = false;
		}
	}
    
	/// <summary>
	/// Copies width and height from the parent's ColliderSize; they only shape the fluid if set
	/// before CreateFluid runs in Start.
	/// </summary>
	public virtual void SetSizeFromParentComponent()
	{
		if (ParentComponent != null)
		{
			WidthOfFluid = ParentComponent.GetComponent<MoreMountains.CorgiEngine.ColliderSize>().Width;
			DepthOfFluid = ParentComponent.GetComponent<MoreMountains.CorgiEngine.ColliderSize>().Height;
		}
	}
}
