/*
 * Defines a MonoBehaviour whose Awake method has an empty body.
 */
using UnityEngine;

public class PS4Touchpad : MonoBehaviour
{
    private void Awake()
    {
       
    }
}
