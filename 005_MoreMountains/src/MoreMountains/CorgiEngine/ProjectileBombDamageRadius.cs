/*
 * Fades this object's sprite to transparent white over 0.2 seconds and destroys the object when
 * that time runs out.
 */
using UnityEngine;
using MoreMountains.Tools;

namespace MoreMountains.CorgiEngine
{
    public class ProjectileBombDamageRadius : MonoBehaviour
    {
        private const float _time = 0.2f;
        protected void Start()
        {
            StartCoroutine(MMFade.FadeSprite(gameObject.GetComponent<SpriteRenderer>(), _time, new Color(1f, 1f, 1f, 0f), true));
            Destroy(gameObject, _time);
        }
    }
}
