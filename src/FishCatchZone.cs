/*
 * A ring the hooked cork must stay inside. It shrinks while the cork is within half its scale and
 * regrows outside, and at endSize it turns green and shows the finish UI.
 */
using CyneVik;
using CyneVik.Utils;
 using PROJECT.Scripts;
 using UnityEngine;

public class FishCatchZone : MonoBehaviour
{
    public Transform corkPos => SimpleSingleton<Player>.Instance.cork.transform;
    public Color colorBlue;
    public Color colorGreen = Color.green;
    public Color colorRed = Color.red;
    public SpriteRenderer sr;
    public Vector3 startSize = new Vector3(3f, 3f, 3f);
    public Vector3 endSize = new Vector3(1.5f, 1.5f, 1.5f);

    private void OnEnable()
    {
        transform.localScale = startSize;
        sr.color = colorBlue;
    }

    private void Update()
    {
        // Inside means within half the x scale, so a scale of 3 is a radius of 1.5. Shrinking from
        // 3 to 1.5 takes 150 frames at 0.01 each.
        if (Mathf.Abs(Vector3.Distance(corkPos.position, transform.position)) <= transform.localScale.x / 2)
        {
            sr.color = colorBlue;

            if (transform.localScale.x > endSize.x)
                transform.localScale -= new Vector3(0.01f, 0.01f, 0.01f);
            else
            {
                SimpleSingleton<BaseUIManager>.Instance.fishingFinish.SetActive(true);
                sr.color = colorGreen;
            }
        }
        else
        {
            SimpleSingleton<BaseUIManager>.Instance.fishingFinish.SetActive(false);
            if (transform.localScale.x < startSize.x)
                transform.localScale += new Vector3(0.0075f, 0.0075f, 0.0075f);

            sr.color = colorRed;
        }
    }
}
