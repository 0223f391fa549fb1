/*
 * Makes the Continue button interactable only if a save exists, checked again each time this
 * object is enabled.
 */
using MoreMountains.CorgiEngine;
using UnityEngine;
using UnityEngine.UI;

public class UIContinueButtonUpdate : MonoBehaviour
{
    public Button ContinueButton;
    void OnEnable()
    {
        if (SaveLoad.DoesSaveGameExists())
            ContinueButton.interactable = true;
        else
            ContinueButton.interactable = false;
    }


    void OnDisable()
    {

    }

    void Start()
    {

    }

    void Update()
    {

    }
}
