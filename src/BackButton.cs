/*
 * Hides the assigned parent object on a click or a back event, and throws a UnityException when
 * none is assigned.
 */
using UnityEngine;

public class BackButton : MonoBehaviour
{
    public GameObject parentObject;

    public void OnClick()
    {
        if (parentObject)
            parentObject.SetActive(false);
        else
            throw new UnityException("No object selected for close button");
    }

    public void OnBackButton()
    {
        OnClick();
    }
}
