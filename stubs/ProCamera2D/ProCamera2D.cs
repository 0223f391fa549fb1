// Stand-in for ProCamera2D (Com.LuisPedroFonseca.ProCamera2D): the camera follows its targets on the frame loop, clamped by numeric boundaries.
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
	public enum UpdateType
	{
		LateUpdate,
		FixedUpdate,
		ManualUpdate
	}

	public class CameraTarget
	{
		public Transform TargetTransform;
		public float TargetInfluenceH = 1f;
		public float TargetInfluenceV = 1f;
		public Vector2 TargetOffset;

		public Vector3 TargetPosition
		{
			get { return TargetTransform != null ? TargetTransform.position + (Vector3)TargetOffset : (Vector3)TargetOffset; }
		}
	}

	/// <summary>Base of the extensions: knows the camera it works on.</summary>
	public abstract class BasePC2D : MonoBehaviour
	{
		public ProCamera2D ProCamera2D;

		protected virtual void Awake()
		{
			if (ProCamera2D == null)
			{
				ProCamera2D = GetComponent<ProCamera2D>();
			}
			if (ProCamera2D == null)
			{
				ProCamera2D = ProCamera2D.Instance;
			}
		}
	}

	/// <summary>
	/// Moves its transform toward the weighted centre of CameraTargets (x/y only), each update step
	/// closing the gap by deltaTime / (smoothness + deltaTime). ManualUpdate moves only through Move().
	/// </summary>
	public class ProCamera2D : MonoBehaviour
	{
		static ProCamera2D _instance;

		public static ProCamera2D Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = FindObjectOfType<ProCamera2D>();
				}
				return _instance;
			}
		}

		public List<CameraTarget> CameraTargets = new List<CameraTarget>();
		public bool FollowHorizontal = true;
		public bool FollowVertical = true;
		public float HorizontalFollowSmoothness = 0.15f;
		public float VerticalFollowSmoothness = 0.15f;
		public float OffsetX;
		public float OffsetY;
		public UpdateType UpdateType = UpdateType.LateUpdate;

		public Camera GameCamera { get; protected set; }

		/// <summary>The camera's view in world units (width, height); (0, 0) without a Camera component.</summary>
		public Vector2 ScreenSizeInWorldCoordinates
		{
			get
			{
				Camera cam = GameCamera != null ? GameCamera : GetComponent<Camera>();
				if (cam == null)
				{
					return Vector2.zero;
				}
				float height = cam.orthographicSize * 2f;
				return new Vector2(height * cam.aspect, height);
			}
		}

		protected virtual void Awake()
		{
			_instance = this;
			GameCamera = GetComponent<Camera>();
		}

		protected virtual void OnDestroy()
		{
			if (_instance == this)
			{
				_instance = null;
			}
		}

		protected virtual void LateUpdate()
		{
			if (UpdateType == UpdateType.LateUpdate)
			{
				Move(Time.deltaTime);
			}
		}

		protected virtual void FixedUpdate()
		{
			if (UpdateType == UpdateType.FixedUpdate)
			{
				Move(Time.fixedDeltaTime);
			}
		}

		/// <summary>
		/// The duration argument is ignored, so the target takes its full influence at once. In
		/// ProCamera2D, the target's influence instead grows to the given values over duration
		/// seconds.
		/// </summary>
		public virtual CameraTarget AddCameraTarget(Transform targetTransform, float targetInfluenceH = 1f, float targetInfluenceV = 1f, float duration = 0f, Vector2 targetOffset = default(Vector2))
		{
			CameraTarget target = new CameraTarget
			{
				TargetTransform = targetTransform,
				TargetInfluenceH = targetInfluenceH,
				TargetInfluenceV = targetInfluenceV,
				TargetOffset = targetOffset
			};
			CameraTargets.Add(target);
			return target;
		}

		public virtual void MoveCameraInstantlyToPosition(Vector2 cameraPos)
		{
			transform.position = new Vector3(cameraPos.x, cameraPos.y, transform.position.z);
		}

		public virtual void CenterOnTargets()
		{
			Vector2 target;
			if (TryGetTargetsMidPoint(out target))
			{
				MoveCameraInstantlyToPosition(Clamp(target));
			}
		}

		/// <summary>
		/// Only centerOnTargets has an effect in this stub; resetSize and resetExtensions are
		/// ignored. ProCamera2D's Reset also restores the camera's starting size and resets its
		/// extensions when those flags are set.
		/// </summary>
		public virtual void Reset(bool centerOnTargets = true, bool resetSize = true, bool resetExtensions = true)
		{
			if (centerOnTargets)
			{
				CenterOnTargets();
			}
		}

		/// <summary>Drops any movement in progress: the camera stays where it is until the next update.</summary>
		public virtual void ResetMovement() { }

		/// <summary>One follow step (also the way to move the camera under ManualUpdate).</summary>
		public virtual void Move(float deltaTime)
		{
			Vector2 target;
			if (!TryGetTargetsMidPoint(out target))
			{
				return;
			}
			Vector3 position = transform.position;
			if (FollowHorizontal)
			{
				position.x = Step(position.x, target.x, HorizontalFollowSmoothness, deltaTime);
			}
			if (FollowVertical)
			{
				position.y = Step(position.y, target.y, VerticalFollowSmoothness, deltaTime);
			}
			Vector2 clamped = Clamp(position);
			transform.position = new Vector3(clamped.x, clamped.y, position.z);
		}

		protected static float Step(float from, float to, float smoothness, float deltaTime)
		{
			if (smoothness <= 0f || deltaTime <= 0f)
			{
				return smoothness <= 0f ? to : from;
			}
			return from + (to - from) * (deltaTime / (smoothness + deltaTime));
		}

		protected virtual bool TryGetTargetsMidPoint(out Vector2 midPoint)
		{
			float sumX = 0f, sumY = 0f, weightX = 0f, weightY = 0f;
			foreach (CameraTarget target in CameraTargets)
			{
				if (target == null || target.TargetTransform == null)
				{
					continue;
				}
				Vector3 p = target.TargetPosition;
				sumX += p.x * target.TargetInfluenceH;
				sumY += p.y * target.TargetInfluenceV;
				weightX += target.TargetInfluenceH;
				weightY += target.TargetInfluenceV;
			}
			if (weightX <= 0f && weightY <= 0f)
			{
				midPoint = transform.position;
				return false;
			}
			Vector2 size = ScreenSizeInWorldCoordinates;
			midPoint = new Vector2(
				(weightX > 0f ? sumX / weightX : transform.position.x) + OffsetX * size.x * 0.5f,
				(weightY > 0f ? sumY / weightY : transform.position.y) + OffsetY * size.y * 0.5f);
			return true;
		}

		/// <summary>Keeps the camera's view inside the numeric boundaries that are switched on.</summary>
		protected virtual Vector2 Clamp(Vector2 position)
		{
			ProCamera2DNumericBoundaries bounds = GetComponent<ProCamera2DNumericBoundaries>();
			if (bounds == null || !bounds.enabled)
			{
				return position;
			}
			Vector2 half = ScreenSizeInWorldCoordinates * 0.5f;
			if (bounds.UseLeftBoundary && position.x - half.x < bounds.LeftBoundary)
			{
				position.x = bounds.LeftBoundary + half.x;
			}
			if (bounds.UseRightBoundary && position.x + half.x > bounds.RightBoundary)
			{
				position.x = bounds.RightBoundary - half.x;
			}
			if (bounds.UseBottomBoundary && position.y - half.y < bounds.BottomBoundary)
			{
				position.y = bounds.BottomBoundary + half.y;
			}
			if (bounds.UseTopBoundary && position.y + half.y > bounds.TopBoundary)
			{
				position.y = bounds.TopBoundary - half.y;
			}
			return position;
		}
	}

	public class ProCamera2DNumericBoundaries : BasePC2D
	{
		public bool UseTopBoundary;
		public float TopBoundary = 10f;
		public bool UseBottomBoundary;
		public float BottomBoundary = -10f;
		public bool UseLeftBoundary;
		public float LeftBoundary = -10f;
		public bool UseRightBoundary;
		public float RightBoundary = 10f;

		public ProCamera2DTriggerBoundaries CurrentBoundariesTrigger;
	}

	/// <summary>
	/// A zone that hands its boundaries to the camera's numeric boundaries. Nothing detects the camera
	/// entering it here; ForceTriggerBoundaries applies them.
	/// </summary>
	public class ProCamera2DTriggerBoundaries : BasePC2D
	{
		public bool AreBoundariesRelative = true;
		public bool UseTopBoundary = true;
		public float TopBoundary = 10f;
		public bool UseBottomBoundary = true;
		public float BottomBoundary = -10f;
		public bool UseLeftBoundary = true;
		public float LeftBoundary = -10f;
		public bool UseRightBoundary = true;
		public float RightBoundary = 10f;

		public virtual void ForceTriggerBoundaries()
		{
			ProCamera2D cam = ProCamera2D != null ? ProCamera2D : ProCamera2D.Instance;
			ProCamera2DNumericBoundaries bounds = cam != null ? cam.GetComponent<ProCamera2DNumericBoundaries>() : null;
			if (bounds == null)
			{
				return;
			}
			if (bounds.CurrentBoundariesTrigger != null && bounds.CurrentBoundariesTrigger != this)
			{
				bounds.CurrentBoundariesTrigger.ResetTrigger();
			}
			Vector3 origin = AreBoundariesRelative ? transform.position : Vector3.zero;
			bounds.UseTopBoundary = UseTopBoundary;
			bounds.TopBoundary = origin.y + TopBoundary;
			bounds.UseBottomBoundary = UseBottomBoundary;
			bounds.BottomBoundary = origin.y + BottomBoundary;
			bounds.UseLeftBoundary = UseLeftBoundary;
			bounds.LeftBoundary = origin.x + LeftBoundary;
			bounds.UseRightBoundary = UseRightBoundary;
			bounds.RightBoundary = origin.x + RightBoundary;
			bounds.CurrentBoundariesTrigger = this;
		}

		/// <summary>Checks whether the camera targets are inside the zone; no zone shapes exist here, so nothing is found.</summary>
		public virtual void TestTrigger() { }

		public virtual void ResetTrigger()
		{
		}
	}
}
