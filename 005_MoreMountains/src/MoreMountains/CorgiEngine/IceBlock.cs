/*
 * Holds an object frozen inside an ice block until fire has touched the block for MeltTime seconds
 * without leaving. Lock and Unlock move the held object between the block and the block's parent.
 * The trigger callbacks start and stop the melt countdown, and Update runs it.
 */
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.CorgiEngine
{
    public class IceBlock : MonoBehaviour
    {
        public enum States
        {
            Frozen,
            Melted
        }

        public States State;
        public float MeltTime = 2.0f;
        public GameObject StartMeltEffect;
        public GameObject FrozenObject;

        private float _timer;
        private Health _health;
        private bool _inFire;

        public virtual void Awake()
        {
            InitState();
        }

        public virtual void InitState()
        {
            if (State == States.Frozen)
            {
                Lock();
            }
            else if (State == States.Melted)
            {
                Unlock();
            }

            _inFire = false;
        }

        public virtual void Lock()
        {
            gameObject.SetActive(true);
            // While frozen, the held object is a hidden child of the ice.
            FrozenObject.transform.SetParent(gameObject.transform);
            FrozenObject.SetActive(false);
            State = States.Frozen;
        }

        public virtual void Unlock()
        {
            // The held object moves to the block's parent before being shown, so it stays active
            // once the ice is switched off.
            gameObject.SetActive(false);
            FrozenObject.transform.SetParent(gameObject.transform.parent);
            FrozenObject.SetActive(true);
            State = States.Melted;
        }

        public virtual void OnTriggerEnter2D(Collider2D collider)
        {
            if (collider.GetComponent<Tag>() && collider.GetComponent<Tag>().IsFire)
            {
                _inFire = true;
                // Every fire entry restarts the countdown at the full MeltTime, so leaving and
                // re-entering gives no credit for earlier contact.
                _timer = MeltTime;

                if(StartMeltEffect)
                {
                    Instantiate(StartMeltEffect, transform.position, transform.rotation);
                }
            }
        }

        public virtual void OnTriggerExit2D(Collider2D collider)
        {
            if (collider.GetComponent<Tag>() && collider.GetComponent<Tag>().IsFire)
            {
                _inFire = false;
            }
        }

        public virtual void Update()
        {
            if (_inFire)
            {
                _timer -= Time.deltaTime;

                // With MeltTime 2, the block melts after just over two seconds of continuous
                // contact; Unlock deactivates the block, which ends these updates.
                if (_timer < 0)
                {
                    Unlock();
                }
            }
        }
    }
}
