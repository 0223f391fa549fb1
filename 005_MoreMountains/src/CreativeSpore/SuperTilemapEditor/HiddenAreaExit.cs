/*
 * Hides the HiddenAreas on its direct parent when anything enters.
 */
using UnityEngine;

namespace CreativeSpore.SuperTilemapEditor
{
    public class HiddenAreaExit : MonoBehaviour
    {
        void OnTriggerEnter2D(Collider2D collider)
        {
            transform.parent.GetComponent<HiddenAreas>().Hide();
        }
    }
}
