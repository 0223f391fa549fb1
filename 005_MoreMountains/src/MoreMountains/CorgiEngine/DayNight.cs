/*
 * Drives a day-night cycle by advancing DayTime, a value in [0,1] that wraps, and recolouring the
 * scene from it. Update advances the clock through TickTack, which calls SetDayNight to set the
 * night flag. Every few frames it calls UpdateColors, which goes through SetColors and
 * UpdateSunMoonStars. SetColors blends between neighbouring DayNightColor entries and tints the
 * ambient light, the materials and the tilemaps that FindParallaxTilemaps cached by tag. The
 * SetIsIn* methods track whether the player is indoors, in a cave or in a temple, switch ambient
 * sound states and pause or resume weather particles. In the editor, outside play mode, colours
 * refresh every frame so the inspector DayTime slider can be previewed.
 */
using UnityEngine;
using System.Collections.Generic;
using MoreMountains.Tools;
using CreativeSpore.SuperTilemapEditor;

namespace MoreMountains.CorgiEngine
{	
	/// <summary>
	/// Add this component to an object in your scene to have day night cycles
	/// </summary>
	[ExecuteInEditMode]
	public class DayNight : MonoBehaviour 
	{
		[Header("Time")]
		/// How many frames should go between each update
		public int UpdateFrameRate = 10;
		/// How long a day lasts in minutes
		public float DayMinutes = 1;
		[ReadOnly]
		public float NightTimeStart = 0.95f;
		[ReadOnly]
		public float NightTimeEnd = 0.1f;

		[Header("Time")]
		[Range(0, 1)]
		public float DayTime = 0;

		[Space(10)]
		[ReadOnly]
		public bool IsTimeFlowing = true;
		
		[Header("Past Colors")]
		/// a collection of day night colors, used in the past level
		public DayNightColor[] PastColors;
		[Header("Future Colors")]
		/// a collection of day night colors, used in the future level
		public DayNightColor[] FutureColors;
		[Header("Cave Colors")]
		public DayNightColor[] CaveColors;
		[Header("Cave Colors")]
		public DayNightColor[] TempleColors;
		
		[Header("Materials")]
		public UnityEngine.Experimental.Rendering.Universal.Light2D AmbientLight;
		public Material ParallaxTreeMaterial;
		public Material PastCloudsMaterial;
		public Material CharacterMaterial;
		
		[Header("Background")]
		public GameObject LevelBackgroundWrapper;
		public GameObject LevelBackgroundFuture;
		public GameObject LevelBackgroundPast;

		[Header("Sun Moon")]
		public GameObject SunMoon;
		public GameObject Sun;
		public Vector2 SunTrajectoryStartPoint;
		public Vector2 SunTrajectoryDimension;
		public GameObject Moon;
		public Vector2 MoonTrajectoryStartPoint;
		public Vector2 MoonTrajectoryDimension;
		public Vector2 MoonTrajectoryOffset;
		/// <summary>
		/// Scales how fast the moon moves along its arc during the night.
		/// </summary>
		public float MoonMultiplicator = 0.5f;
		
		[Header("Stars")]
		public GameObject Stars;
		/// <summary>
		/// Fraction of the cycle over which the stars fade in after NightTimeStart and fade out
		/// before NightTimeEnd.
		/// </summary>
		public float StarsFadeTime = 0.05f;
		[Header("Clouds")]
		public GameObject CloudsManagerPast;
		public GameObject CloudsManagerFuture;

		/// <summary>
		/// Fixed colour lookup time used while the level is in the future, so those colours do not
		/// follow DayTime.
		/// </summary>
		public const float FutureNightColorsTime = 1f;
		
		public GameObject[] FutureParticles;
		
		[ReadOnly]
		public bool IsNight;
		[ReadOnly]
		public bool IsInOutdoor;
		[ReadOnly]
		public bool IsInHouse;
		[Header("Temple")]
		[ReadOnly]
		public bool IsInTemple;
		[ReadOnly]
		public float TempleDepth;
		[Header("Cave")]
		[ReadOnly]
		public bool IsInCave;
		[ReadOnly]
		public float CaveDepth;
		[Header("Weather effect")]
		[ReadOnly]
		public bool IsInWeather;
		[ReadOnly]
		public float WeatherDepth;
		[ReadOnly]
		public WeatherType CurrentWeather;
		public GameObject WeatherEffects;
		/// <summary>
		/// Indexed by the integer value of WeatherType, so each slot must sit at its enum value;
		/// each entry's first child holds the ParticleSystem.
		/// </summary>
		public GameObject[] WeatherParticles;
		
		protected List<STETilemap> _parallaxTilemapB4;
		protected List<STETilemap> _parallaxTilemapB3;
		protected List<STETilemap> _parallaxTilemapB2;
		protected List<STETilemap> _parallaxTilemapB1;
		protected List<STETilemap> _parallaxTilemapB0;
		protected List<STETilemap> _parallaxTilemapF1;
		protected List<SpriteRenderer> _parallaxClockHand;
		private Transform _transformSunMoon;
		private Material _starMaterial;

		private int _updateCounter = 0;
		
		/// <summary>
		/// The tilemap lists must be filled before UpdateColors, because SetColors loops over them.
		/// </summary>
		public void Start()
		{			
			FindParallaxTilemaps();			
			IsInCave = false;
			IsInTemple = false;
			_transformSunMoon = SunMoon.transform;
			if(Stars)
			{
				_starMaterial = Stars.GetComponent<Renderer> ().sharedMaterial;
			}            
			UpdateColors();

		}
		
		/// <summary>
		/// Update this instance.
		/// </summary>
		public void Update()
		{
			if(Application.isEditor && !Application.isPlaying)
			{
                // Lists are searched again only when the first three are all empty, for example
                // when the scene was loaded with no tagged tilemaps yet.
                if(_parallaxTilemapB4.Count == 0 && _parallaxTilemapB3.Count == 0 && _parallaxTilemapB2.Count == 0)
				    FindParallaxTilemaps();
				UpdateColors();
				SetDayNight();
				if (IsInCave)
				{
					SoundManager.Instance.SetRTPCValue("depth_cave", CaveDepth);
				}
				return;
			}

            if (!IsTimeFlowing)
                return;

			// Parsed as (IsFuture && !IsInCave) || IsInHouse: time and colours freeze in the
			// future level outside caves, and in houses.
			if(Singleton<BGLevelManager>.Instance.IsFuture && !IsInCave || IsInHouse)
			{
				return;
			}
			
			// The clock only advances outdoors. In a cave or temple, colours still refresh so that
			// depth blending updates.
			if(!IsInCave && !IsInTemple)
				TickTack();
			
			// Counts frames until UpdateFrameRate is reached, then resets, so the more expensive
			// refresh below runs at a reduced rate.
			if(_updateCounter < UpdateFrameRate)
			{
				_updateCounter++;
				return;
			}
			_updateCounter = 0;
			UpdateNightObjects();
			UpdateColors();

			if (IsInCave)
			{
				SoundManager.Instance.SetRTPCValue("depth_cave", CaveDepth);
			}
		}

		public void UpdateParallaxOnTeleport(float yDifference)
		{
		}

		/// <summary>
		/// Night objects registered with the level manager are shown at night, and always in the
		/// future level.
		/// </summary>
		private void UpdateNightObjects()
		{
			for (var i = 0; i < Singleton<BGLevelManager>.Instance.NightObjects.Count; i++)
			{
				Singleton<BGLevelManager>.Instance.NightObjects[i].gameObject.SetActive(IsNight || Singleton<BGLevelManager>.Instance.IsFuture);
			}
		}
		
		/// <summary>
		/// Jumps the cycle to a given time and applies colours and the night flag at once, whether
		/// or not time is flowing.
		/// </summary>
		public void SetSpecificTime(float time)
		{
			DayTime = time;
			UpdateColors();
			SetDayNight();
		}

        public void PauseDayNight()
        {
            IsTimeFlowing = false;
        }

        public void ResumeDayNight()
        {
            IsTimeFlowing = true;
        }
		
		/// <summary>
		/// Night starts when DayTime leaves the day window (NightTimeEnd, NightTimeStart) and ends
		/// when it returns. Leaving night raises DespawnNightObjects once, on that transition. The
		/// resulting flag is mirrored on the level manager.
		/// </summary>
		private void SetDayNight()
		{
			if(!IsNight && (DayTime > NightTimeStart || DayTime < NightTimeEnd) )
			{
				IsNight = true;
			}
			if(IsNight && DayTime > NightTimeEnd && DayTime < NightTimeStart )
			{
				MMEventManager.TriggerEvent(new CorgiEngineEvent(CorgiEngineEventTypes.DespawnNightObjects));
				IsNight = false;
			}
			if(SunMoon != null)
			{
				// Only the sun or only the moon is shown; the check is on SunMoon, but Sun and
				// Moon are used.
				Sun.SetActive(!IsNight);
				Moon.SetActive(IsNight);
			}			
			Singleton<BGLevelManager>.Instance.IsNight = IsNight;
		}
		
		private void TickTack()
		{
			// Example: with DayMinutes = 1 and a frame of 1/60 s, DayTime grows by about 0.000278
			// per frame, so a full cycle takes 60 seconds.
			DayTime += (Time.deltaTime / (DayMinutes * 60));
			// Wraps to 0 as soon as DayTime passes 1; any overshoot is dropped.
			if(DayTime > 1)
				DayTime = 0;
			SetDayNight();
		}

		/// <summary>
		/// Updates the light and parallax colors based on time of day
		/// </summary>
		public void UpdateColors()
		{
			// The level manager is null-checked here only; SetColors reads it again without a
			// check.
			if(Singleton<BGLevelManager>.Instance != null && Singleton<BGLevelManager>.Instance.IsFuture)
			{
				SetColors(FutureNightColorsTime);
			}
			else
			{
				SetColors(0);
			}
		}
		
		/// <summary>
		/// Updates the sun moon star.
		/// </summary>
		/// <param name="index">Index.</param>
		/// <param name="indexPrev">Index previous.</param>
		private void UpdateSunMoonStars(int index, int indexPrev)
		{
			
			float time = DayTime;
			
			if(SunMoon != null && _transformSunMoon != null)
			{
				Vector2 newPos;
				
				if(!IsNight)
				{
					// Maps the day part of the cycle to 0..1 of the sun's arc. Example: DayTime
					// 0.15 gives 0, angle -90, so the sun sits at start.x - dim.x, start.y.
					// DayTime 0.5 gives about 0.5, angle near 0, so the sun sits at the top,
					// start.y + dim.y.
					time = (time - 0.15f) * 1.42f;
				}
				else
				{
					float otherTime = time;
					// Night crosses the wrap at 0, so early-cycle times are shifted by 1 to keep
					// the moon's path continuous. Example: DayTime 0.05 becomes 1.05, (1.05 -
					// 0.99) * 16 * 0.5 = 0.48, which gives an angle of about -3.6.
					if(time <= 0.2f)
						otherTime++;
					
					time = (otherTime - 0.99f) * 16 * MoonMultiplicator;
				}
				
				// Converts the 0..1 arc position to an angle in degrees from -90 to 90; sine
				// drives x and cosine drives y.
				time = time * 180 - 90;
				
				if(!IsNight)
					newPos = new Vector2((SunTrajectoryStartPoint.x + SunTrajectoryDimension.x * Mathf.Sin(Mathf.Deg2Rad * time)),
					                     SunTrajectoryStartPoint.y + SunTrajectoryDimension.y * Mathf.Cos(Mathf.Deg2Rad * time));
				else
					newPos = MoonTrajectoryOffset + new Vector2((MoonTrajectoryStartPoint.x + MoonTrajectoryDimension.x * Mathf.Sin(Mathf.Deg2Rad * time)),
					                     MoonTrajectoryStartPoint.y + MoonTrajectoryDimension.y * Mathf.Cos(Mathf.Deg2Rad * time));
				
				_transformSunMoon.localPosition = newPos;
			}
			
			if(Stars != null)
			{
				float target = 0;
				if(IsNight)
				{
					target = 1;
					// Ramps star opacity from 0 to 1 just after night starts. Example:
					// NightTimeStart 0.95, StarsFadeTime 0.05 and DayTime 0.97 give 0.4.
					if(DayTime > NightTimeStart && DayTime < (NightTimeStart + StarsFadeTime))
					{
						target = (DayTime - NightTimeStart) / StarsFadeTime;
					} 
					else if (DayTime > (NightTimeEnd - StarsFadeTime) && DayTime < NightTimeEnd)
					{
						// Mirror ramp from 1 down to 0 as NightTimeEnd approaches.
						target = (NightTimeEnd - DayTime) / StarsFadeTime;
					}
					
					
					// Rotates the star field with the moon's angle, at a quarter of the rate.
					Stars.transform.localEulerAngles = new Vector3(0,0,time * 0.25f);
				}
				
				if(_starMaterial != null)
				{
					// During the day the target stays 0, so the stars are hidden.
					_starMaterial.SetFloat("_SpriteFade",target);
				}
				
				return;
			}
			
		}
		
		/// <summary>
		/// Finds the parallax tilemaps and clock hands
		/// </summary>
		public void FindParallaxTilemaps()
		{

			_parallaxTilemapB4 = new List<STETilemap>();
			_parallaxTilemapB3 = new List<STETilemap>();
			_parallaxTilemapB2 = new List<STETilemap>();
			_parallaxTilemapB1 = new List<STETilemap>();
			_parallaxTilemapB0 = new List<STETilemap>();
			_parallaxTilemapF1 = new List<STETilemap>();
			_parallaxClockHand = new List<SpriteRenderer>();

			GameObject[] tagObj = Helpers.FindObjectsByTag("ParallaxB4");
			_parallaxTilemapB4 = new List<STETilemap>();
			
			for(int i =0; i< tagObj.Length;i++)
			{
				if(tagObj[i].GetComponent<STETilemap>())
					_parallaxTilemapB4.Add(tagObj[i].GetComponent<STETilemap>());
			}
			
			tagObj = Helpers.FindObjectsByTag("ParallaxB3");
			_parallaxTilemapB3 = new List<STETilemap>();
			
			for(int i =0; i< tagObj.Length;i++)
			{
				if(tagObj[i].GetComponent<STETilemap>())
					_parallaxTilemapB3.Add(tagObj[i].GetComponent<STETilemap>());
			}
			
			tagObj = Helpers.FindObjectsByTag("ParallaxB2");
			_parallaxTilemapB2 = new List<STETilemap>();
			
			for(int i =0; i< tagObj.Length;i++)
			{
				if(tagObj[i].GetComponent<STETilemap>())
					_parallaxTilemapB2.Add(tagObj[i].GetComponent<STETilemap>());
			}
			
			
			tagObj = Helpers.FindObjectsByTag("ParallaxB1");
			_parallaxTilemapB1 = new List<STETilemap>();
			
			for(int i =0; i< tagObj.Length;i++)
			{
				if(tagObj[i].GetComponent<STETilemap>())
					_parallaxTilemapB1.Add(tagObj[i].GetComponent<STETilemap>());
			}
			
			
			tagObj = Helpers.FindObjectsByTag("ParallaxB0");
			_parallaxTilemapB0 = new List<STETilemap>();
			
			for(int i =0; i< tagObj.Length;i++)
			{
				if(tagObj[i].GetComponent<STETilemap>())
					_parallaxTilemapB0.Add(tagObj[i].GetComponent<STETilemap>());
			}
			
			tagObj = Helpers.FindObjectsByTag("ParallaxF1");
			_parallaxTilemapF1 = new List<STETilemap>();
			
			for(int i =0; i< tagObj.Length;i++)
			{
				if(tagObj[i].GetComponent<STETilemap>())
					_parallaxTilemapF1.Add(tagObj[i].GetComponent<STETilemap>());
			}	

			
			GameObject[] tagObj2 = Helpers.FindObjectsByTag("ParallaxClockHand");

			for(int i =0; i< tagObj2.Length;i++)
			{
				_parallaxClockHand.Add(tagObj2[i].GetComponent<SpriteRenderer>());
			}

		}
		
		/// <summary>
		/// Sets the colors.
		/// </summary>
		/// <param name="time">Time.</param>
		private void SetColors(float time = 0)
		{
			float t = DayTime;
			if(time != 0)
			{
				t = time;
			}
			
			DayNightColor[] dayNightColors = PastColors;
			if(Singleton<BGLevelManager>.Instance.IsFuture)
				dayNightColors = FutureColors;
			
			int index = 0;
			
			// Picks the first entry whose [StartTime, EndTime] range holds t; if none matches,
			// index stays 0.
			for(int i = 0; i<dayNightColors.Length; i++)
			{
				var thisColor = dayNightColors[i];
				if(t >= thisColor.StartTime && t <= thisColor.EndTime)
				{
					index = i;
					break;
				}
			}
			
			// The previous entry wraps to the last one, so colours blend from the previous entry's
			// colour into the current one.
			var indexPrev = index - 1 < 0 ? dayNightColors.Length-1 : index-1;
			
			// Normalises t within the current entry's span. Example: span 0.2 to 0.4 with t = 0.3
			// gives 0.5, halfway between the previous and current colours.
			t = (t  - dayNightColors[index].StartTime) / (dayNightColors[index].EndTime- dayNightColors[index].StartTime)  ;
			
			Color ambientColorFrom = dayNightColors[indexPrev].AmbientColor;
			Color ambientColorTo = dayNightColors[index].AmbientColor;
			Color ambientColor = Color.Lerp(ambientColorFrom, ambientColorTo, t);

			Color backgroundColorFrom = dayNightColors[indexPrev].BackgroundColor ;
			Color backgroundColorTo = dayNightColors[index].BackgroundColor ;
			Color backgroundColor = Color.Lerp(backgroundColorFrom, backgroundColorTo, t);
			
			Color parallaxTreeColorB4 = Color.Lerp(dayNightColors[indexPrev].ParallaxB4, dayNightColors[index].ParallaxB4, t);
			
			Color parallaxTreeColorB3 = Color.Lerp(dayNightColors[indexPrev].ParallaxB3, dayNightColors[index].ParallaxB3, t);
			Color parallaxTreeColorB2 = Color.Lerp(dayNightColors[indexPrev].ParallaxB2, dayNightColors[index].ParallaxB2, t);
			Color parallaxTreeColorB1 = Color.Lerp(dayNightColors[indexPrev].ParallaxB1, dayNightColors[index].ParallaxB1, t);
			Color parallaxTreeColorB0 = Color.Lerp(dayNightColors[indexPrev].ParallaxB0, dayNightColors[index].ParallaxB0, t);
			Color parallaxTreeColorF1 = Color.Lerp(dayNightColors[indexPrev].ParallaxF1, dayNightColors[index].ParallaxF1, t);

			// Temple fade colour; in the future level the first colour entry is used instead.
			Color dieColor = TempleColors[0].AmbientColor; // TEMPLE COLORS
			if(Singleton<BGLevelManager>.Instance.IsFuture)
				dieColor = dayNightColors[0].AmbientColor;		// FUTURE COLORS
				
			
			Color cloudColorFrom = dayNightColors[indexPrev].CloudColor;
			Color cloudColorTo = dayNightColors[index].CloudColor;
			Color pastCloudColor = Color.Lerp(cloudColorFrom, cloudColorTo, t);
			
			
			if(IsInCave)
			{
				// CaveDepth 0 keeps the time-of-day colour and 1 gives the full cave colour. Cave,
				// temple and house are checked in that order, so only one applies.
				backgroundColor = Color.Lerp(backgroundColor, CaveColors[0].AmbientColor, CaveDepth);
				ambientColor = Color.Lerp(ambientColor, CaveColors[0].AmbientColor, CaveDepth);
				
				SetFutureParticles(false);
			}
			else if(IsInTemple)
			{
				backgroundColor = Color.Lerp(backgroundColor, dieColor, TempleDepth);
				ambientColor = Color.Lerp(ambientColor, dieColor, TempleDepth);
				
				SetFutureParticles(false);
			}
			else if(IsInHouse)
			{
				// Indoors the ambient light uses the interior colours at the same blend position,
				// and the cave and temple blends are skipped.
				ambientColor = Color.Lerp(dayNightColors[indexPrev].InteriorColor, dayNightColors[index].InteriorColor, t);	//interior color
				
				SetFutureParticles(false);
			}
			else
			{
				SetFutureParticles(true);
			}
			
			ParallaxTreeMaterial.SetColor("_TintColor",parallaxTreeColorB0);
			
			AmbientLight.color = ambientColor;

			for(int i=0; i<_parallaxTilemapB4.Count;i++)
			{
				if(_parallaxTilemapB4[i] != null)
				{
					_parallaxTilemapB4[i].TintColor = parallaxTreeColorB4;
				}
			}

			for(int i=0; i<_parallaxTilemapB3.Count;i++)
			{
				if(_parallaxTilemapB3[i] != null)
				{
					_parallaxTilemapB3[i].TintColor = parallaxTreeColorB3;
				}
			}

			for(int i=0; i<_parallaxClockHand.Count;i++)
			{
				if(_parallaxClockHand[i] != null)
				{
					_parallaxClockHand[i].color = parallaxTreeColorB3;
					// A full cycle turns the hand once; negative z makes it turn clockwise, for
					// example DayTime 0.25 gives -90 degrees.
					_parallaxClockHand[i].gameObject.transform.localEulerAngles = new Vector3(0f, 0f, -DayTime * 360);
				}
			}

			for(int i=0; i<_parallaxTilemapB2.Count;i++)
			{
				if(_parallaxTilemapB2[i] != null)
				{
					// B2 tilemaps are tinted by sorting order, with values between the B1 and B3
					// colours: -78, -79 and -80 sit at 25%, 50% and 75% toward B3. Other orders
					// keep their tint.
					if(_parallaxTilemapB2[i].OrderInLayer == -78)
					{
						_parallaxTilemapB2[i].TintColor = Color.Lerp(parallaxTreeColorB1 , parallaxTreeColorB3, 0.25f);
					}
					if(_parallaxTilemapB2[i].OrderInLayer == -79)
					{
						_parallaxTilemapB2[i].TintColor = Color.Lerp(parallaxTreeColorB1, parallaxTreeColorB3, 0.5f);
					}
					if(_parallaxTilemapB2[i].OrderInLayer == -80)
					{
						_parallaxTilemapB2[i].TintColor = Color.Lerp(parallaxTreeColorB1, parallaxTreeColorB3, 0.75f);
					}
				}
			}
			
			for(int i=0; i<_parallaxTilemapB1.Count;i++)
			{
				if(_parallaxTilemapB1[i] != null)
				{
					_parallaxTilemapB1[i].TintColor = parallaxTreeColorB1;
				}
			}
			
			for(int i=0; i<_parallaxTilemapB0.Count;i++)
			{
				if(_parallaxTilemapB0[i] != null)
				{
					_parallaxTilemapB0[i].TintColor = parallaxTreeColorB0;
				}
			}
			
			for(int i=0; i<_parallaxTilemapF1.Count;i++)
			{
				if(_parallaxTilemapF1[i] != null)
				{
					_parallaxTilemapF1[i].TintColor = parallaxTreeColorF1;
				}
			}
			
			PastCloudsMaterial.color = pastCloudColor;
			
			Color characterColorFrom = dayNightColors[indexPrev].Character;
			Color characterColorTo = dayNightColors[index].Character;
			Color characterColor = Color.Lerp(characterColorFrom, characterColorTo, t);
			
			CharacterMaterial.color = characterColor;
			
			// While time freeze is active, the sun, moon and stars keep their last state.
			if(!Singleton<BGLevelManager>.Instance.IsTimeFreezeActivated)
			{
				UpdateSunMoonStars(index, indexPrev);
			}
		}
		
		private void SetFutureParticles(bool value)
		{
			for(int i = 0; i < FutureParticles.Length; i++)
			{
				FutureParticles[i].SetActive(value);
			}
		}
		
		/// <summary>
		/// Entering a house, cave or temple sets the ambient sound state, stops the current weather
		/// particles and marks the player as not outdoors. Leaving goes back through
		/// SetIsInOutdoor(true), which restores the outdoor state and restarts the weather.
		/// </summary>
		public void SetIsInHouse(bool value)
		{
			IsInHouse = value;
			if(IsInHouse)
			{
				AkSoundEngine.SetState("Ambient", "house_in");
				PauseWeather();
				SetIsInOutdoor(false);
			}
			else
			{
                SetIsInOutdoor(true);
			}
		}

        public void SetIsInCave(bool value)
        {
            IsInCave = value;
            if (IsInCave)
            {
				AkSoundEngine.SetState("Ambient", "cave_in");
				PauseWeather();
				SetIsInOutdoor(false);
            }
            else
            {
                SetIsInOutdoor(true);
            }
        }

        public void SetIsInTemple(bool value)
        {
            IsInTemple = value;
            if (IsInTemple)
            {
				AkSoundEngine.SetState("Ambient", "house_in");
				PauseWeather();
				SetIsInOutdoor(false);
			}
            else
            {
                SetIsInOutdoor(true);
            }
        }

        public void SetIsInOutdoor(bool value)
        {
            // Setting false only clears the flag; the indoor setters handle sound and weather for
            // that case.
            IsInOutdoor = value;
            if (IsInOutdoor)
            {
				AkSoundEngine.SetState("Ambient", "outdoor_in");
                ResumeWeather();
            }
        }

        public void SetIsInWeather(bool value)
        {
            IsInWeather = value;
        }

        /// <summary>
        /// Does nothing if this weather is already current. Otherwise it attaches the effects to
        /// the camera, stops every particle system and starts the one at the enum's slot.
        /// StopEmitting lets particles already alive finish.
        /// </summary>
        public void TurnWeatherOn(WeatherType weather)
        {
            if (CurrentWeather != weather)
            {
                if (WeatherEffects)
                {
                    WeatherEffects.GetComponent<Follow>().target = Singleton<BGLevelManager>.Instance.Camera2d.gameObject.transform;
                }
                CurrentWeather = weather;
                for (int i = 0; i < WeatherParticles.Length; ++i)
                {
                    if (WeatherParticles[i] != null)
                    {
                        WeatherParticles[i].transform.GetChild(0).GetComponent<ParticleSystem>().Stop(true, ParticleSystemStopBehavior.StopEmitting);
                    }
                }
                if (WeatherParticles[(int) weather] != null)
                {
                    WeatherParticles[(int) weather].transform.GetChild(0).gameObject.SetActive(true);
                    WeatherParticles[(int)weather].transform.GetChild(0).GetComponent<ParticleSystem>().Play(true);
                }
            }
        }

        public void TurnWeatherOff(WeatherType weather)
        {
            // Only turns off the weather that is current; any other value is ignored.
            if (CurrentWeather == weather)
            {
                CurrentWeather = WeatherType.None;
                if (WeatherParticles[(int)weather] != null)
                {
                    WeatherParticles[(int)weather].transform.GetChild(0).GetComponent<ParticleSystem>().Stop(true, ParticleSystemStopBehavior.StopEmitting);
                }
            }
        }

        public void PauseWeather()
        {
            // Stops the particles but keeps CurrentWeather, so ResumeWeather can restart the same
            // effect.
            if (CurrentWeather != WeatherType.None)
            {
                if (WeatherParticles[(int)CurrentWeather] != null)
                {
                    WeatherParticles[(int)CurrentWeather].transform.GetChild(0).GetComponent<ParticleSystem>().Stop(true, ParticleSystemStopBehavior.StopEmitting);
                }
            }
        }

        public void ResumeWeather()
        {
            // Same steps as TurnWeatherOn, but it restarts the stored CurrentWeather without
            // changing it.
            if (CurrentWeather != WeatherType.None)
            {
                if (WeatherEffects)
                {
                    WeatherEffects.GetComponent<Follow>().target = Singleton<BGLevelManager>.Instance.Camera2d.gameObject.transform;
                }
                for (int i = 0; i < WeatherParticles.Length; ++i)
                {
                    if (WeatherParticles[i] != null)
                    {
                        WeatherParticles[i].transform.GetChild(0).GetComponent<ParticleSystem>().Stop(true, ParticleSystemStopBehavior.StopEmitting);
                    }
                }
                if (WeatherParticles[(int)CurrentWeather] != null)
                {
                    WeatherParticles[(int)CurrentWeather].transform.GetChild(0).gameObject.SetActive(true);
                    WeatherParticles[(int)CurrentWeather].transform.GetChild(0).GetComponent<ParticleSystem>().Play(true);
                }
            }
        }

		public void ForceBackgroundChange(bool isFuture)
		{
			// Keeps exactly one of the two backgrounds active.
			LevelBackgroundFuture.SetActive(isFuture);
			LevelBackgroundPast.SetActive(!isFuture);
		}
	}
}
