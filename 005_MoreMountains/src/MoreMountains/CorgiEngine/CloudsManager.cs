/*
 * Drives decorative cloud sprites that scroll across the camera view and are recycled. Start
 * creates one object for each prefab of each CloudsGroup entry, parents it under this object, and
 * gives it a random speed, tint and sorting from its group. While the level is started and time is
 * not frozen, Update steps every cloud on a throttled frame count. A cloud that passes the left
 * screen edge is hidden with fresh random values and, on its next step, placed again just past the
 * right edge. The LevelReady event scatters all clouds across the visible screen at once.
 */
using System;
using UnityEngine;
using MoreMountains.Tools;
using UnityEngine.SceneManagement;

namespace MoreMountains.CorgiEngine
{
	public class CloudsManager : MonoBehaviour, MMEventListener<CorgiEngineEvent>
	{
		/// <summary>
		/// Each group supplies prefabs plus the speed, vertical range, colour and sorting settings
		/// shared by the clouds built from it.
		/// </summary>
		public Clouds[]			CloudsGroup;
		
		protected Cloud[]		_clouds;
		protected int			_numberOfClouds;
        
		/// <summary>
		/// Number of frames skipped between move steps: with 10, clouds move on one frame in every
		/// 11, and each step is scaled by that one frame's Time.deltaTime.
		/// </summary>
		public int				UpdateFrameRate = 10;
        
        private	int				_updateCounter;
        private	Vector2			_cameraWindowSize;
        /// <summary>
        /// Extra margin so a cloud counts as gone only once it is fully past the left edge, and
        /// respawns fully outside the right edge.
        /// </summary>
        private const float		_safetyOffset = 0.02f;
		        
        protected void Start()
        {
	        _numberOfClouds	= 0;
	        for(int i = 0; i < CloudsGroup.Length; i++)
		        _numberOfClouds += CloudsGroup[i].CloudPrefab.Length;
	        
	        // The first pass counts prefabs so the flat array is sized exactly; the second pass
	        // fills it with a running index, which keeps the clouds of one group next to each
	        // other.
	        _clouds = new Cloud[_numberOfClouds];
	        
	        int index = 0;
	        for (int i = 0; i < CloudsGroup.Length; i++)
	        {
		        for (int j = 0; j < CloudsGroup[i].CloudPrefab.Length; j++)
		        {
			        GameObject cloudObj = Instantiate(CloudsGroup[i].CloudPrefab[j]);
			        cloudObj.transform.SetParent(gameObject.transform);
			        // The group and prefab indices in the name keep instances of the same prefab
			        // in different groups apart.
			        cloudObj.name = CloudsGroup[i].CloudPrefab[j].name + "_" + i + "_" + j;
		        
			        _clouds[index]						= new Cloud();
			        _clouds[index].CloudObject			= cloudObj;
			        _clouds[index].CloudsGroupIndex		= i;
			        _clouds[index].IndexInCloudsGroup	= j;
			        
			        InitCloudWithRandomValues(_clouds[index++]);
		        }
	        }
	        
	        // InitCloudWithRandomValues does not read the screen size, so it can be cached after
	        // the clouds are built.
	        _cameraWindowSize	= Singleton<BGLevelManager>.Instance.Camera2d.ScreenSizeInWorldCoordinates;
        }
        
        protected void Update()
        {
	        if (!Singleton<BGLevelManager>.Instance.IsLevelStarted)
		        return;
	        if (Singleton<BGLevelManager>.Instance.IsTimeFreezeActivated)
		        return;

	        if (_updateCounter < UpdateFrameRate)
	        {
		        _updateCounter++;
		        return;
	        }
	        _updateCounter = 0;
	        
	        for (int i = 0; i < _clouds.Length; i++)
		        MoveCloud(_clouds[i]);
        }
        
        protected void MoveCloud(Cloud cloud)
        {
	        // A cloud hidden on an earlier step is placed again at the right edge and then moved
	        // within this same step.
	        if (cloud.IsHidden)
		        SpawnCloudOnNewPosition(cloud);
	        
	        Vector2 position			= cloud.CloudObject.transform.localPosition;
	        position.x					+= cloud.Speed * Time.deltaTime;
	        cloud.CloudObject.transform.localPosition = position;
	        // Edges are taken as plus or minus half the camera window around this object's local
	        // origin, which is treated as the screen centre.
	        float leftBorder			= -0.5f * _cameraWindowSize.x;

	        // Only the left edge is checked, so a cloud is recycled only when a negative Speed
	        // carries it leftward. Example: window 10 wide and HalfWidth 1 hide the cloud once x <
	        // -6.02.
	        if ((position.x + cloud.HalfWidth) < (leftBorder - _safetyOffset))
	        {
		        // The width is measured before the renderer is disabled, since a disabled renderer
		        // has empty bounds.
		        InitCloudWithRandomValues(cloud);
		        cloud.CloudObject.GetComponent<SpriteRenderer>().enabled = false;
		        cloud.IsHidden = true;
	        }
        }
        
        protected void SetCloudVisible(Cloud cloud, bool isVisible)
        {
	        cloud.CloudObject.GetComponent<SpriteRenderer>().enabled = isVisible;
	        cloud.IsHidden = !isVisible;
        }

        /// <summary>
        /// Rerolls speed and wait time and reads the half width again from the renderer bounds; the
        /// tint is a random blend of the gradient's two end colours only, so any inner keys are
        /// ignored.
        /// </summary>
        protected void InitCloudWithRandomValues(Cloud cloud)
        {
	        SpriteRenderer	spriteRenderer	= cloud.CloudObject.GetComponent<SpriteRenderer>();
	        Clouds			clouds			= CloudsGroup[cloud.CloudsGroupIndex];
	        
	        cloud.WaitTime					= UnityEngine.Random.Range(clouds.WaitTimeMin, clouds.WaitTimeMax);
	        cloud.Speed						= UnityEngine.Random.Range(clouds.SpeedMin, clouds.SpeedMax);
	        cloud.HalfWidth					= spriteRenderer.bounds.size.x / 2;
	        spriteRenderer.sortingOrder		= clouds.OrderInLayer;
	        spriteRenderer.sortingLayerName	= clouds.SortingLayer;
	        spriteRenderer.color			= Color.Lerp(clouds.ColorGradient.Evaluate(0), clouds.ColorGradient.Evaluate(1), UnityEngine.Random.value);
        }
        
        private void SpawnCloudOnNewPosition(Cloud cloud)
        {
	        Clouds clouds		= CloudsGroup[cloud.CloudsGroupIndex];
	        
	        Vector2 position	= Vector2.zero;
	        // Example: window 10 wide and HalfWidth 1 give x = 5 + 1 + 0.02 = 6.02, just off the
	        // right edge; y hangs below the top edge by a random amount from the group's range.
	        position.x			= 0.5f * _cameraWindowSize.x + cloud.HalfWidth + _safetyOffset;
	        position.y			= 0.5f * _cameraWindowSize.y - UnityEngine.Random.Range(clouds.PositionYMin, clouds.PositionYMax);
	        
	        cloud.CloudObject.transform.localPosition = position;
	        SetCloudVisible(cloud, true);
        }

        public void SpawnCloudsOnVisibleRandomPosition()
        {
	        // The null check covers LevelReady arriving before Start has built the array, because
	        // OnEnable subscribes before Start runs.
	        if (_clouds != null)
		        for (int i = 0; i < _clouds.Length; i++)
		        {
			        Clouds clouds	= CloudsGroup[_clouds[i].CloudsGroupIndex];
			        // Example: 4 prefabs in a window 8 wide, index 1 gives 1.5 * 8 / 4 - 4 = -1,
			        // then a jitter of up to half a unit either way.
			        float positionX	=	(_clouds[i].IndexInCloudsGroup + 0.5f) * _cameraWindowSize.x / clouds.CloudPrefab.Length //равномерный спавн
			                          - 0.5f * _cameraWindowSize.x //смещение в левую часть экрана
			                          + UnityEngine.Random.Range(-0.5f, 0.5f); //вариативность позиций спавна
			        float positionY	= 0.5f * _cameraWindowSize.y //смещение в верхнюю часть экрана
			                          - UnityEngine.Random.Range(clouds.PositionYMin, clouds.PositionYMax); //вариативность позиций спавна
			        
			        _clouds[i].CloudObject.transform.localPosition	= new Vector2(positionX, positionY);
			        InitCloudWithRandomValues(_clouds[i]);
			        // InitCloudWithRandomValues has just rolled a WaitTime, which is overridden to
			        // zero for these scattered clouds.
			        _clouds[i].WaitTime								= 0;
			        SetCloudVisible(_clouds[i], true);
		        }
        }
        
		public void OnMMEvent(CorgiEngineEvent corgiEngineEvent)
		{
			switch (corgiEngineEvent.EventType)
			{
				// Only LevelReady is handled; all other event types are ignored.
				case CorgiEngineEventTypes.LevelReady:
					SpawnCloudsOnVisibleRandomPosition();
					break;
			}
		}

		/// <summary>
		/// OnEnable, we start listening for Corgi Engine Events
		/// </summary>
		protected void OnEnable()
		{
			this.MMEventStartListening<CorgiEngineEvent>();
		}

		/// <summary>
		/// OnDisable, we stop listening for Corgi Engine Events
		/// </summary>
		protected void OnDisable()
		{
			this.MMEventStopListening<CorgiEngineEvent>();
		}

		/// <summary>
		/// Runtime state for each cloud; the two indices link it back to its CloudsGroup settings
		/// and prefab slot.
		/// </summary>
		protected class Cloud
		{
			public GameObject	CloudObject;
			public int			CloudsGroupIndex;
			public int			IndexInCloudsGroup;
			public float		Speed;
			public float 		WaitTime;
			public float 		HalfWidth;
			public bool			IsHidden;
		}
	}
}
