/*
 * Switches weather fully on the moment the player enters, with depth 1, rather than fading it in
 * by position as WeatherEnter does.
 */
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{	
	public class WeatherTrigger : WeatherEnter
	{
		private void OnTriggerEnter2D(Collider2D collision)
		{

			if(collision.CompareTag("Player"))
			{
				_dayNight.SetIsInWeather(true);
                // The weather starts only if the manager reports being in weather after the call.
                if (_dayNight.IsInWeather)
                {
                    _dayNight.WeatherDepth = 1f;
                    _dayNight.TurnWeatherOn(Weather);
                }
            }
            
        }
        /// <summary>
        /// The exit and stay handlers here have empty bodies.
        /// </summary>
        protected virtual void OnTriggerExit2D(Collider2D collision)
        {
		}
		protected virtual void OnTriggerStay2D(Collider2D collision)
		{
		}
	}
}
