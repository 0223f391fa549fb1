/*
 * Empty marker component whose presence identifies the boss's stomp collider.
 */
using UnityEngine;

public class IceRavenBossStompedCollider : MonoBehaviour { }
