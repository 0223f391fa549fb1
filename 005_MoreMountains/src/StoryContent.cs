/*
 * Displays one story text entry in its TextMeshPro label.
 */
using TMPro;
using UnityEngine;

public class StoryContent : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _text;

    public void Initialize(string text)
    {
        _text.text = text;
    }
}
