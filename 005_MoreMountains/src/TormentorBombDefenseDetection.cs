/*
 * Handles bombs touching this zone. If the brain's target holds a bomb, the touching bomb explodes
 * at once. Otherwise it is pushed away and exploded after _explosionTime if it is still active.
 * _isHandlingBomb stops OnTriggerStay2D from starting overlapping handlers, while entry always
 * restarts the handler.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using System.Collections;
using UnityEngine;

public class TormentorBombDefenseDetection : MonoBehaviour
{
    [SerializeField] private AIBrain _brain;

    [SerializeField] private float _deflectForce = 10f;
    [SerializeField] private float _explosionTime = .25f;

    private Coroutine _explodeBombCoroutine;
    private bool _isHandlingBomb;

    private void OnDisable()
    {
        // A coroutine stopped by disabling never reaches its own reset, so the flag is cleared
        // here.
        _isHandlingBomb = false;
    }

    /// <summary>
    /// The running coroutine is stored and stopped on the next entry.
    /// </summary>
    public void OnTriggerEnter2D(Collider2D collider)
    {
        ProjectileBomb bomb = collider.gameObject.GetComponent<ProjectileBomb>();

        if(bomb)
        {
            // Stopping the previous handler means the earlier bomb's delayed explosion no longer
            // happens.
            if(_explodeBombCoroutine != null)
            {
                StopCoroutine(_explodeBombCoroutine);
            }
            _explodeBombCoroutine = StartCoroutine(ExplodeBomb_Coroutine(bomb));
        }
    }

    public void OnTriggerStay2D(Collider2D collision)
    {
        ProjectileBomb bomb = collision.gameObject.GetComponent<ProjectileBomb>();

        if (bomb && !_isHandlingBomb)
        {
            _explodeBombCoroutine = StartCoroutine(ExplodeBomb_Coroutine(bomb));
        }
    }

    IEnumerator ExplodeBomb_Coroutine(ProjectileBomb bomb)
    {
        _isHandlingBomb = true;
        // When the target holds a bomb, this branch finishes in the same frame with no wait.
        if (_brain.Target.GetComponent<BGCharacterBomb>().HasBomb)
        {
            bomb.Explode();
        }
        else
        {
            DeflectBomb(bomb);
            yield return new WaitForSeconds(_explosionTime);

            // The bomb may have been destroyed or deactivated during the wait, so it is checked
            // again.
            if (bomb != null && bomb.isActiveAndEnabled)
            {
                bomb.Explode();
            }
        }
        _isHandlingBomb = false;
    }

    void DeflectBomb(ProjectileBomb bomb)
    {
        BGCorgiController controller = bomb.GetComponent<BGCorgiController>();

        // -1 when the bomb is left of this object, otherwise +1. A bomb at equal x is pushed
        // right.
        float xDirection = bomb.transform.position.x < transform.position.x ? -1 : 1;
        Vector2 directionToDeflect = MMMaths.RotateVector2(Vector2.right, this.gameObject.transform.localRotation.eulerAngles.z);
        // Only x is scaled by the force and side. With zero rotation and force 10, the push is
        // (10,0) or (-10,0).
        Vector2 movementDirection = new Vector2(_deflectForce * directionToDeflect.x * xDirection, directionToDeflect.y);
        controller.AddForce(movementDirection);
    }
}
