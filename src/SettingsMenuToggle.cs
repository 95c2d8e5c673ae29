/*
 * Drives a two-state settings toggle made of an on part and an off part, each with an active and a
 * passive skin object. PressOn and PressOff choose which part shows its active skin and can fire
 * Do_On or Do_Off. SetToggleValue always fires the event, while RefreshSkinToggle only updates the
 * skins. Outside play mode, Update reapplies the Inspector value on each update.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[ExecuteInEditMode]
public class SettingsMenuToggle: MonoBehaviour
{

    [System.Serializable]
    public class ToggleRefs
    {
        [System.Serializable]
        public class TogglePart
        {
            public GameObject active, passive;
        }

        public TogglePart onPart, offPart;
        public bool toggleValue;
        [HideInInspector]
        public bool last_toggleValue;

    }

    public ToggleRefs toggleRefs;

    public UnityEvent Do_On, Do_Off;

    private void Awake()
    {
    }

    void Update()
    {
        if (!Application.isPlaying)
        {
            // This goes through SetToggleValue, so Do_On or Do_Off is also invoked on every
            // edit-mode update.
            SetToggleValue(toggleRefs.toggleValue);
        }
    }


    /// <summary>
    /// Shows the skin of the current value without firing an event.
    /// </summary>
    public void RefreshSkinToggle()
    {
        switch (toggleRefs.toggleValue)
        {
            case true:
                if(toggleRefs.toggleValue == true)
                {
                    SetActiveSkin_On(true);
                    SetActiveSkin_Off(false);
                }
                break;
            case false:
                SetActiveSkin_On(false);
                SetActiveSkin_Off(true);
                break;
        }
        toggleRefs.last_toggleValue = toggleRefs.toggleValue;
    }

    /// <summary>
    /// Stores the value, shows its skin and fires the matching event even if the value did not
    /// change.
    /// </summary>
    public void SetToggleValue(bool value)
    {
        toggleRefs.toggleValue = value;
        switch (toggleRefs.toggleValue)
        {
            case true:
                PressOn(true);
                break;
            case false:
                PressOff(true);
                break;
        }
        toggleRefs.last_toggleValue = toggleRefs.toggleValue;
    }

    /// <summary>
    /// Passing doInvoke false changes only the look and leaves Do_On unfired.
    /// </summary>
    public void PressOn(bool doInvoke)
    {
        SetActiveSkin_On(true);
        SetActiveSkin_Off(false);

        if (doInvoke)
        {
            Do_On.Invoke();
        }

    }
    public void PressOff(bool doInvoke)
    {
        SetActiveSkin_On(false);
        SetActiveSkin_Off(true);
        
        if (doInvoke)
        {
            Do_Off.Invoke();
        }
    }

    /// <summary>
    /// Each part shows exactly one of its two objects, active when value is true and passive
    /// otherwise, so all four references must be set.
    /// </summary>
    void SetActiveSkin_On(bool value)
    {
        toggleRefs.onPart.active.SetActive(value);
        toggleRefs.onPart.passive.SetActive(!value);
    }

    void SetActiveSkin_Off(bool value)
    {
        toggleRefs.offPart.active.SetActive(value);
        toggleRefs.offPart.passive.SetActive(!value);
    }

}
