/*
 * Holds the background and filled objects of one heart indicator; it has no behavior of its own.
 */
using UnityEngine;

public class HeartIndicator : MonoBehaviour
{
    public GameObject Background;
    public GameObject Filled;
}
