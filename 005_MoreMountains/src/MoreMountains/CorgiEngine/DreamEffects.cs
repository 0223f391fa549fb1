/*
 * While the level manager reports a dream state, accumulates frame time. Each time a random
 * interval between RandomTimeMin and RandomTimeMax passes, it schedules DreamOff after a random
 * duration between EffectTimeMin and EffectTimeMax and picks a new interval.
 */
using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
	public class DreamEffects : MonoBehaviour 
	{
		[Header("Time")]		
		public float RandomTimeMin = 1.5f;	
		public float RandomTimeMax = 2f;
		
		[Header("Time")]
		public float EffectTimeMin = 0.1f;	
		public float EffectTimeMax = 0.7f;
		
		private float _timer = 0;
		private float _randomTimeForEffect = 0;
		
		// Use this for initialization
		void Start () 
		{
			SetRandomTime();
		}
		
		// Update is called once per frame
		void Update () 
		{
			if(Singleton<BGLevelManager>.Instance.IsDream)
			{
				// The timer only runs in the dream state and keeps its value otherwise, so it
				// resumes where it stopped.
				_timer += Time.deltaTime;
				if(_timer > _randomTimeForEffect)
				{
					DreamEffect();
					_timer = 0;
				}
			}
		}
		
		private void DreamEffect()
		{
			float time = Random.Range(EffectTimeMin, EffectTimeMax);
			Invoke("DreamOff", time);
			SetRandomTime();
		}
		
		private void DreamOff()
		{
		}
		
		private void SetRandomTime()
		{
			_randomTimeForEffect = Random.Range(RandomTimeMin, RandomTimeMax);
		}
	}
}
