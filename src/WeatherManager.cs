/*
 * Drives the day clock, cloud cover and rain, and turns them into sun, sky, fog and wave values
 * sent to global shader properties each frame. Update advances cycle, an hour from 0 to 24, and
 * calls NextDay once per wrap past midnight. On a rain day it starts RainStart at rainStart and
 * RainEnd at rainEnd. Otherwise cloudiness drifts toward a random target. Pausing stops the clock
 * and the coroutines, but Update still republishes the derived values.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CyneVik.Utils;

public class WeatherManager : SimpleSingleton<WeatherManager>
{
    [Range(0, 24)]
    public float cycle = 12;
    [Range(0, 1)]
    public float west = 0.5f;
    [Range(0, 1)]
    public float cloudiness = 0.5f;
    [Range(0, 1)]
    public float windSpeed = 0.5f;
    [Range(0, 1)]
    public float waveHeightMultiplyer = 1;

    public Color highStormFactor;
    public Color lowStormFactor;

    [System.Serializable]
    public struct ColorsPack
    {
        public Color highGradientColor;
        public Color lowGradientColor;
        public Color sunHaloColor;
        public Color sunColor;
    }

    /// <summary>
    /// Update resets this every frame from the time of day. cycle gains hourInSeconds / 24 hours
    /// per second.
    /// </summary>
    public float hourInSeconds = 1;
    /// <summary>
    /// Six colour keys indexed by the day phase key in Update; indices 0-5 must exist.
    /// </summary>
    public ColorsPack[] colors = new ColorsPack[6];

    public bool timeLapse;
    public bool randomizeCloudiness;
    public static float WindSpeed;
    public static float WaveHeightMultiplyer;
    public float ioTime;
    public Light sun;
    private Transform sunTransform;
    private bool doOnce = true;
	private float currentCloudinessTime;
	private float nextCloudinessTime;
	private float currentCloudiness;
	private float nextCloudiness;
    private float randomCloudinessTime;
    public int days;
    public bool rain;
    public bool rainy;
    public int rainStart;
    public int rainEnd;

    public bool pause;
    public bool isPause;

    public GameObject rainChar_1;
    public GameObject rainChar_2;
    public GameObject splashChar;

    public GameObject rainPause;
    public GameObject splashPause;

    public Color tempColorHigh;
    public Color tempColorLow;

	void Start()
	{
        sunTransform = sun.transform;
        isPause = pause;
    }

    public int GetDayLives()
    {
        return days;
    }

    public void Pause(bool value)
    {
        pause = value;
        isPause = pause;
    }

    /// <summary>
    /// Sets hour 7 of day 0 with a rain window from hour 1 to 4. Update starts rain only once days
    /// &gt; 2, and NextDay rerolls rain at midnight.
    /// </summary>
    public void ResetProgress()
    {
        cycle = 7;
        days = 0;
        rain = true;
        rainStart = 1;
        rainEnd = 4;
    }

    /// <summary>
    /// Raises cloudiness toward 0.9 until it gets there or Update clears rain at rainEnd. Each pass
    /// steps by the frame's deltaTime / 25 and then waits 0.1 s, so the rise depends on frame time
    /// as well as the wait.
    /// </summary>
    IEnumerator RainStart()
    {
        while(cloudiness < 0.9f && rain)
        {
            cloudiness = Mathf.MoveTowards(cloudiness, 0.9f, Time.deltaTime / 25f);
            currentCloudiness = cloudiness;             

            // t = (cloudiness - 0.7) / 0.2 runs from 0 to 1 over 0.7 to 0.9. At 0.8, t = 0.5 gives
            // drop size 0.15, speed (-0.75, -2), splash speed 3.5 and splash size 0.2.
            if(cloudiness > 0.7)
            {
                rainChar_1.GetComponent<MeshRenderer>().material.SetFloat("_Size", 0.05f + ((cloudiness - 0.7f) / 0.2f) * 0.2f);
                rainChar_1.GetComponent<MeshRenderer>().material.SetVector("_Speed", new Vector4(((cloudiness - 0.7f) / 0.2f) * -1.5f, -1f + ((cloudiness - 0.7f) / 0.2f) * -2.0f, 0, 0));
                rainPause.GetComponent<MeshRenderer>().material.SetFloat("_Size", 0.05f + ((cloudiness - 0.7f) / 0.2f) * 0.2f);
                rainPause.GetComponent<MeshRenderer>().material.SetVector("_Speed", new Vector4(((cloudiness - 0.7f) / 0.2f) * -1.5f, -1f + ((cloudiness - 0.7f) / 0.2f) * -2.0f, 0, 0));
                splashChar.GetComponent<MeshRenderer>().material.SetFloat("_Speed", 2f + ((cloudiness - 0.7f) / 0.2f) * 3f);
                splashChar.GetComponent<MeshRenderer>().material.SetFloat("_Size", 0.1f + ((cloudiness - 0.7f) / 0.2f) * 0.2f);
                splashPause.GetComponent<MeshRenderer>().material.SetFloat("_Speed", 2f + ((cloudiness - 0.7f) / 0.2f) * 3f);
                splashPause.GetComponent<MeshRenderer>().material.SetFloat("_Size", 0.1f + ((cloudiness - 0.7f) / 0.2f) * 0.2f);
            }

            while (pause)
                yield return null;

            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Lowers cloudiness toward 0.2 by deltaTime / 35 per pass, more slowly than the rise. It keeps
    /// scaling the rain materials until cloudiness falls below 0.7.
    /// </summary>
    IEnumerator RainEnd()
    {
        while(cloudiness > 0.2f)
        {
            cloudiness = Mathf.MoveTowards(cloudiness, 0.2f, Time.deltaTime / 35f);
            currentCloudiness = cloudiness;

            if(cloudiness > 0.7)
            {
                rainChar_1.GetComponent<MeshRenderer>().material.SetFloat("_Size", 0.05f + ((cloudiness - 0.7f) / 0.2f) * 0.2f);
                rainChar_1.GetComponent<MeshRenderer>().material.SetVector("_Speed", new Vector4(((cloudiness - 0.7f) / 0.2f) * -1.5f, -1f + ((cloudiness - 0.7f) / 0.2f) * -2.0f, 0, 0));
                rainPause.GetComponent<MeshRenderer>().material.SetFloat("_Size", 0.05f + ((cloudiness - 0.7f) / 0.2f) * 0.2f);
                rainPause.GetComponent<MeshRenderer>().material.SetVector("_Speed", new Vector4(((cloudiness - 0.7f) / 0.2f) * -1.5f, -1f + ((cloudiness - 0.7f) / 0.2f) * -2.0f, 0, 0));
                splashChar.GetComponent<MeshRenderer>().material.SetFloat("_Speed", 2f + ((cloudiness - 0.7f) / 0.2f) * 3f);
                splashChar.GetComponent<MeshRenderer>().material.SetFloat("_Size", 0.1f + ((cloudiness - 0.7f) / 0.2f) * 0.2f);
                splashPause.GetComponent<MeshRenderer>().material.SetFloat("_Speed", 2f + ((cloudiness - 0.7f) / 0.2f) * 3f);
                splashPause.GetComponent<MeshRenderer>().material.SetFloat("_Size", 0.1f + ((cloudiness - 0.7f) / 0.2f) * 0.2f);
            }

            while (pause)
                yield return null;

            yield return new WaitForSeconds(0.1f);
        }        
    }

    public void NextDay()
    {        
        days++;

        SimpleSingleton<SaveLoadManager>.Instance.UpdateCharStats();

        int totalDays = PlayerPrefsX.GetInt("TotalDays");
        totalDays++;
        PlayerPrefsX.SetInt("TotalDays", totalDays);

        // Integer Random.Range excludes the max, so the roll is 1, 2 or 3. That gives a
        // one-in-three rain chance from day three on.
        nextCloudiness = Random.Range(0.1f, 0.5f);

        rain = days > 2 && Random.Range(1, 4) == 1;

        if (rain)
        {
            // The start hour is 3 to 18. The end is at least two hours later and at most 22; for
            // example, a start of 18 gives an end of 20 to 22.
            rainStart = Random.Range(3, 19);
            rainEnd = Random.Range(rainStart + 2, 23);
        }
    }
    
    void Update()
    {
        // Night hours use 0.5 and daylight hours 0.25. An hour lasts 48 s at night and 96 s by
        // day, so a full day takes 13 × 96 + 11 × 48 = 1776 s. At exactly 5 or 18 the previous
        // rate stays.
        if (cycle > 18 || cycle < 5)
            hourInSeconds = 0.5f;

        if (cycle > 5 && cycle < 18)
            hourInSeconds = 0.25f;

        // Creative mode's clock stands still, as SaveLoadManager.NewGame sets it.
        if (GameManager.Instance.IsCreativeMode)
            hourInSeconds = 0;

        // doOnce re-arms only after cycle passes 0.1. NextDay therefore runs once even while cycle
        // stays under 0.01 for several frames or the clock is stopped.
        if (cycle < 0.01f && doOnce)
        {
            doOnce = false;
            NextDay();
        }

        if (cycle > 0.1f)
            doOnce = true;

        if (!pause)
        {
            cycle = Mathf.Repeat(cycle + Time.deltaTime * hourInSeconds / 24f, 24);
            // The drift resumes, but not while the rain ramp owns cloudiness.
            if(!randomizeCloudiness && !rainy)
                randomizeCloudiness = true;
        }
        else if(randomizeCloudiness)
            randomizeCloudiness = false;

        // Rain begins once per rain day. rainy then blocks both this branch and the drift re-arm
        // above.
        if(days > 2 && rain && !rainy && cycle >= rainStart)
        {
            rainy = true;
            randomizeCloudiness = false;
            StartCoroutine(RainStart());
        }

        // Rain objects appear only during the ramp-up above 0.7. They hide whenever cloudiness
        // drops below 0.7, whether rainy is set or not.
        if(!rainChar_1.activeInHierarchy && rainy && cloudiness > 0.7f)
        {
            rainChar_1.SetActive(true);
            splashChar.SetActive(true);
            rainPause.SetActive(true);
            splashPause.SetActive(true);
        }
        else if(rainChar_1.activeInHierarchy && cloudiness < 0.7f)
        {
            rainChar_1.SetActive(false);
            splashChar.SetActive(false);
            rainPause.SetActive(false);
            splashPause.SetActive(false);
        }

        if (rainy && cycle >= rainEnd)
        {
            rain = false;
            rainy = false;
            StartCoroutine(RainEnd());
        }

        // Once rain is over and cloudiness is back at 0.2 with the drift off, a new target is
        // picked and the drift resumes.
        if (!rain && cloudiness <= 0.2f && !randomizeCloudiness)
        {
            nextCloudiness = Random.Range(0.1f, 0.5f);
            randomizeCloudiness = true;
        }

        if (cloudiness == nextCloudiness)
            nextCloudiness = Random.Range(0.1f, 0.5f);

        // Wind is cloudiness + 0.1, floored at 0.5, and waves are wind - 0.3, clamped to 0.1 to
        // 0.7. Cloudiness 0.9 gives wind 1.0 and waves 0.7; cloudiness 0.3 gives wind 0.5 and
        // waves 0.2.
        windSpeed = cloudiness + 0.1f;
        if(windSpeed < 0.5f)
            windSpeed = 0.5f;

        waveHeightMultiplyer = windSpeed - 0.3f;
        waveHeightMultiplyer = Mathf.Clamp(waveHeightMultiplyer, 0.1f, 0.7f);
        WindSpeed = windSpeed;
        WaveHeightMultiplyer = waveHeightMultiplyer;

        ioTime += Time.deltaTime * windSpeed * (timeLapse ? 1 + hourInSeconds : 1);
        // A drift of deltaTime / 250 per frame is 0.004 per second, so a change of 0.1 takes 25 s.
        if (randomizeCloudiness)
            cloudiness = Mathf.MoveTowards(cloudiness, nextCloudiness, Time.deltaTime / 250f);

        // The pitch below is Repeat((cycle / 24 + 0.25) × 360, 180). Cycles 6 and 18 give 0, and
        // cycles 12 and 0 give 90, so the arc repeats every 12 hours. The yaw is west × 360.
        if (sunTransform == null)
            sunTransform = sun.transform;

        // Set sun angles
        sunTransform.eulerAngles = new Vector3(
            Mathf.Repeat(((cycle / 24f) + 0.25f) * 360, 180), west * 360, 0);

        // Night - Day lerping
        int key = 0;
        float blend = 0;
        bool isMorning = false;
        // From 3 to 5.5 the blend fades key 0 toward 1, from 5.5 to 6.5 key 1 toward 2, and from
        // 6.5 to 9 key 2 toward 3. Key 3 holds from 9 to 15. From 15 to 17.5 it fades 3 toward 4,
        // from 17.5 to 18.5 key 4 toward 5, and from 18.5 to 21 key 5 toward 0; otherwise it is
        // key 0. Cycle 16 gives key 3, blend 0.4.
        if (cycle < 3)
        {
            key = 0;
            blend = 0;
        }
        else if (cycle < 5.5f)
        {
            key = 0;
            blend = (cycle - 3) / 2.5f;
        }
        else if (cycle < 6.5f)
        {
            key = 1;
            blend = cycle - 5.5f;
            isMorning = true;
        }
        else if (cycle < 9)
        {
            key = 2;
            blend = (cycle - 6.5f) / 2.5f;
        }
        else if(cycle < 12f)
        {
            key = 3;
            blend = 0;
        }
        else if (cycle < 15)
        {
            key = 3;
            blend = 0;
        }
        else if (cycle < 17.5f)
        {
            key = 3;
            blend = (cycle - 15) / 2.5f;
        }
        else if (cycle < 18.5f)
        {
            key = 4;
            blend = cycle - 17.5f;
            isMorning = true;
        }
        else if (cycle < 21)
        {
            key = 5;
            blend = (cycle - 18.5f) / 2.5f;
        }
        else if (cycle < 24)
        {
            key = 0;
            blend = 0;
        }

        // Blends key towards the next key; key 5 loops back to 0.
        int nextKey = key >= 5 ? 0 : key + 1;
        Vector4 sunColor = Vector4.Lerp(colors[key].sunColor, colors[nextKey].sunColor, blend);
        Shader.SetGlobalColor("_SunColor", sunColor);

        Color highColor = Vector4.Lerp(colors[key].highGradientColor, colors[nextKey].highGradientColor, blend);
        Color lowColor = Vector4.Lerp(colors[key].lowGradientColor, colors[nextKey].lowGradientColor, blend);

        // A desaturated copy of the top sky colour, used as the overcast grey.
        Color shiningColor = highColor;
        Vector3 hsv;
        Color.RGBToHSV(shiningColor, out hsv.x, out hsv.y, out hsv.z);
        hsv.y = 0;
        shiningColor = Color.HSVToRGB(hsv.x, hsv.y, hsv.z);

        // The overcast weight is (cloudiness × 1.2 - 0.2) × 2, clamped by Lerp. It is 0 up to
        // about 0.17, 0.8 at 0.5, and full grey from about 0.58.
        highColor = Vector4.Lerp(highColor, shiningColor, (cloudiness * 1.2f - 0.2f) * 2);
        lowColor = Vector4.Lerp(lowColor, shiningColor, (cloudiness * 1.2f - 0.2f) * 2);
        
        sun.color = Vector4.Lerp(sunColor, shiningColor, cloudiness);
        sun.intensity = sunColor.w;

        // The storm tint applies only while the drift is off, that is during the rain ramp-up or
        // while paused. It scales from nothing at cloudiness 0.2 to full at 0.9.
        if(!randomizeCloudiness && cloudiness > 0.2f && cloudiness <= 0.9f)
        {
            highColor = Color.Lerp(highColor, highColor * highStormFactor, (cloudiness - 0.2f) / 0.7f);
            lowColor = Color.Lerp(lowColor, lowColor * lowStormFactor, (cloudiness - 0.2f) / 0.7f);
        }

        Shader.SetGlobalColor("_HighGradientColor", highColor);
        Shader.SetGlobalColor("_LowGradientColor", lowColor);

        // Global effects
        Shader.SetGlobalFloat("_Cloudiness", cloudiness);
        Shader.SetGlobalFloat("_IOTime", ioTime);

        // Wave height
        Shader.SetGlobalFloat("_WindSpeed",WindSpeed);
        Shader.SetGlobalFloat("_WaveHeightMultiplyer", WaveHeightMultiplyer);

        // Morning effect
        if (isMorning)
        {
            // This is 0 in the middle of a transition (hour 6 or 18) and 1 at its edges.
            Shader.SetGlobalFloat("_LerpMorning", Mathf.Abs(blend * 2 - 1));
        }
        else
        {
            Shader.SetGlobalFloat("_LerpMorning", 1f);
        }

        // Global Ambient
        RenderSettings.fogColor = lowColor;
        RenderSettings.fog = true;

        if(Camera.main)
            Camera.main.backgroundColor = lowColor;


        if(cycle > 6 && cycle < 18)  // дефайн для ночи/дня
            Shader.DisableKeyword("_NIGHT");
        else
            Shader.EnableKeyword("_NIGHT");
    }
}
