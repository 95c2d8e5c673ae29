using FMODUnity;
using CyneVik.Utils;
using UnityEngine;

/// <summary>
/// Drives the FMOD wind and rain parameters from cloudiness.
/// </summary>
internal class Rain : MonoBehaviour
{
    

    public int StartingWind = 1;
    private Rigidbody cachedRigidBody;
    private FMOD.Studio.EventInstance rainState;

    [EventRef]
    public string RainStateEvent;

    private int wind;

    private void Start()
    {

        wind = StartingWind;
        rainState = RuntimeManager.CreateInstance(RainStateEvent);
        rainState.start();
    }

    

    private void Update()
    {
        // Above 0.5 cloudiness, wind rises by 5 for every 0.4. At 0.9 with base 1, that gives 6.
        // At 0.5 or below it is the base wind.
        if (SimpleSingleton<WeatherManager>.Instance.cloudiness > 0.5f)
            rainState.setParameterValue("wt_WIND",
                wind + ((SimpleSingleton<WeatherManager>.Instance.cloudiness - 0.5f) / 0.4f) * 5f);
        else
            rainState.setParameterValue("wt_WIND", wind);

        // Above 0.7, rain rises from 1 by 7.5 for every 0.2, reaching 8.5 at 0.9. At exactly 0.7
        // neither rain branch runs.
        if (SimpleSingleton<WeatherManager>.Instance.cloudiness > 0.7f)
            rainState.setParameterValue("wt_RAIN",
                1f + ((SimpleSingleton<WeatherManager>.Instance.cloudiness - 0.7f) / 0.2f) * 7.5f);
        
        if(SimpleSingleton<WeatherManager>.Instance.cloudiness < 0.7f)
            rainState.setParameterValue("wt_RAIN",1f);

        
    }

    private void OnDestroy()
    {
        // The weather sound started in Start goes with this object.
        rainState.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        rainState.release();
    }
}
