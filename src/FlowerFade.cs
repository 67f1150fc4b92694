/*
 * Pulses a sprite's alpha between about 0.15 and 0.85 by fadeAmount per frame, holding 0.45
 * seconds when faint and 0.6 seconds when bright; setting active freezes the current alpha.
 */
using UnityEngine;
using System.Collections;

public class FlowerFade : MonoBehaviour {
    bool fading;
    float duration;
    float currentAlpha;
    SpriteRenderer sR;
    bool pause;

    public float fadeAmount;
    public bool active;
	// Use this for initialization
	void Start () {
        active = false;
        fading = true;
        sR = GetComponent<SpriteRenderer>();
        pause = false;
        sR.color = new Color(sR.color.r, sR.color.g, sR.color.b, 0.85f);
    }
	
	// Update is called once per frame
	void Update () {
        if (!active && !pause)
        {
            currentAlpha = sR.color.a;
            if (currentAlpha < 0.15)
            {
                pause = true;
                StartCoroutine(delay(0.45f));
                fading = false;
            }
            else if (currentAlpha > 0.85)
            {
                pause = true;
                StartCoroutine(delay(0.6f));
                fading = true;
            }

            // Also applied on the frame that starts a hold, already in the new direction; from
            // 0.85 the first frame fades down.
            currentAlpha = fading ? currentAlpha - fadeAmount : currentAlpha + fadeAmount;
            sR.color = new Color(sR.color.r, sR.color.g, sR.color.b, currentAlpha);
        }
    }

    IEnumerator delay(float time)
    {
        yield return new WaitForSeconds(time);
        pause = false;
    }
}
