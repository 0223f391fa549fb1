/*
 * Fades weather in as the player walks into a zone. While the player stays inside, OnTriggerStay2D
 * turns their position into a depth along the zone in the travel direction, passes it to the
 * DayNight manager, and turns the weather on once it exceeds 0.95. Leaving turns the weather off
 * only when the last depth was below 0.1, which means the player went back out the entry side.
 */
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
	public class WeatherEnter : MonoBehaviour
	{
		public WeatherType Weather;
		public bool DirectionRightToLeft = true;
		protected DayNight _dayNight;
		protected float _depth;
		protected BoxCollider2D _collider;
		protected float _colliderLength;
		/// <summary>
		/// On Start we get the day/night manager from the level manager and measure our collider
		/// </summary>
		protected virtual void Start()
		{
			_dayNight = MoreMountains.Tools.Singleton<BGLevelManager>.Instance.DayNightManager;
			_collider = GetComponent<BoxCollider2D>();
			// The zone width in world units, used as the divisor for depth.
			_colliderLength = _collider.bounds.max.x - _collider.bounds.min.x;
		}
		protected virtual void OnTriggerEnter2D(Collider2D collision)
		{

			if (collision.CompareTag("Player"))
			{
				_dayNight.SetIsInWeather(true);
            }
            
        }
        protected virtual void OnTriggerExit2D(Collider2D collision)
        {
			if(_depth < 0.1f && collision.CompareTag("Player"))
			{
				_dayNight.SetIsInWeather(false);
                _dayNight.TurnWeatherOff(Weather);
            }
        }
		protected virtual void OnTriggerStay2D(Collider2D collision)
		{
			// Depth is updated only while the manager reports IsInWeather.
			if (_dayNight.IsInWeather && collision.CompareTag("Player"))
			{
				if(DirectionRightToLeft)
				{
					// Right-to-left depth is measured from the right edge: in a zone from 0 to 10
					// with the player at x = 2, the depth is 8 / 10 = 0.8.
					_depth = _collider.bounds.max.x - collision.transform.position.x;

				}
				else
				{
					_depth = collision.transform.position.x - _collider.bounds.min.x;

				}
				_depth /= _colliderLength;
				_dayNight.WeatherDepth = _depth;
				if (_depth > 0.95f)
				{
					_dayNight.TurnWeatherOn(Weather);
                }
            }
		}
	}

}
