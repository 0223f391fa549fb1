/*
 * Handles a dragon projectile's collider, sprite and sound. Each activation turns the collider and
 * sprite back on. DropCollision stops the projectile, turns its collider off and plays
 * DestroySfxName, and DisableProjectile deactivates the object.
 */
using MoreMountains.CorgiEngine;
using UnityEngine;
using MoreMountains.Tools;

public class DesertDragonObstacleProjectile : MonoBehaviour
{
    public string DestroySfxName;
    
    protected Rigidbody2D _rigidBody2D;
    protected SpriteRenderer _spriteRenderer;
    protected Collider2D _collider;

    private void Awake()
    {
        _rigidBody2D = GetComponent<Rigidbody2D>();
        _spriteRenderer = GetComponent<SpriteRenderer>();
        _collider = GetComponent<Collider2D>();
    }

    private void OnEnable()
    {
        InitDrop();
    }

    public void Flying()
    {
        _collider.enabled = true;
    }

    /// <summary>
    /// A zero velocity and a disabled collider keep the projectile from moving or hitting anything
    /// after impact.
    /// </summary>
    public void DropCollision()
    {
        _rigidBody2D.velocity = Vector2.zero;
        _collider.enabled = false;
        SoundManager.Instance.PlaySound(DestroySfxName, this.gameObject);
    }

    public void DisableProjectile()
    {
        this.gameObject.SetActive(false);
    }

    protected void InitDrop()
    {
        _collider.enabled = true;
        _spriteRenderer.enabled = true;
    }
}
