using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MainMenuButton_Type1 : MonoBehaviour
{
    [System.Serializable]
    public class ButtonReferences
    {
        public GameObject ActiveObj;
        public GameObject DeactiveObj;
        public List<Text> Texts;
        [HideInInspector]
        public string last_buttonText;
    }

    public ButtonReferences myRefs;

    [Space(10)]
    public bool interactable;
    private bool? last_interacteble;

    [Space(50)]
    public UnityEvent DoOnClick;


    public void SetActive(bool value)
    {
        interactable = value;
        // The first call always sets the skins; after that they change only when the value
        // actually changes, so calling this again with the same value does nothing.
        if(last_interacteble != interactable)
        {
            // The skins switch only when both objects are set; last_interacteble is updated either
            // way.
            if (myRefs.ActiveObj != null && myRefs.DeactiveObj != null)
            {
                myRefs.ActiveObj.SetActive(interactable);
                myRefs.DeactiveObj.SetActive(!interactable);
            }
            last_interacteble = interactable;
        }
    }

    public void DoMyEvent()
    {
        DoOnClick.Invoke();
    }

}
