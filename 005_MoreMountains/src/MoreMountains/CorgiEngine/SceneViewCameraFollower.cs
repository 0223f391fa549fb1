/*
 * Switches off the Light2D on this object at Start, including in edit mode because of
 * ExecuteInEditMode; SetState fetches the light again on each call.
 */
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;

namespace MoreMountains.CorgiEngine
{
    [ExecuteInEditMode]
    public class SceneViewCameraFollower : MonoBehaviour
    {
		private Light2D _light;

        void Start()
        {
            TurnOff();
        }

        void TurnOff()
        {
            SetState(false);
        }

        void TurnOn()
        {
            SetState(true);
        }

        void SetState(bool value)
		{
			_light = gameObject.GetComponent<Light2D>();
			if (_light)
			{
				_light.enabled = value;
			}
		}
    }
}
