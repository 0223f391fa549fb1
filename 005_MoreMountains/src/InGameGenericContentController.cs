/*
 * A plain text-and-sprite parameter object plus a base content panel. Its virtual Populate makes
 * the panel visible and then applies both values, while Show and Hide toggle the whole GameObject
 * and can be overridden by subclasses.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class ContentPopulationParameter 
{
    public string Text;
    public Sprite Sprite;

    public ContentPopulationParameter(string text, Sprite sprite)
    {
        Text = text;
        Sprite = sprite;
    }
}
public class InGameGenericContentController : MonoBehaviour
{
    [SerializeField] protected Image _image;
    [SerializeField] protected TextMeshProUGUI _text;


    public virtual void Populate(ContentPopulationParameter parameter)
    {
        Show();

        _image.sprite = parameter.Sprite;
        _text.text = parameter.Text;
    }

    public virtual void Show()
    {
        gameObject.SetActive(true);
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }
}
