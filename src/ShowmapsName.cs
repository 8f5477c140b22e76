/*
 * Fades this Image in from alpha 0, holds it for 6 seconds, fades it out, then destroys the parent
 * object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShowmapsName : MonoBehaviour
{
    /// <summary>
    /// One cached wait is reused for every fade step, so no new object is allocated per step.
    /// </summary>
    WaitForSeconds waitForSeconds = new WaitForSeconds(0.02f);

    public Image image;
    Color color;

    void Start()
    {
        image =GetComponent<Image>();
        color = new Color(image.color.r, image.color.g, image.color.b, 0);
        StartCoroutine(showMapNameImage());
    }

    IEnumerator showMapNameImage()
    {
        // Steps of 0.01 every 0.02 s take about 101 steps, roughly 2 seconds, before alpha passes
        // 1 and the loop ends; the fade-out takes about as long.
        while (color.a <= 1)
        {
            color.a += 0.01f;
            image.color = color;
            yield return waitForSeconds;
        }

        yield return new WaitForSeconds(6);
        
        StartCoroutine(closeMapNameImage());
    }

    IEnumerator closeMapNameImage()
    {
        while (color.a> 0)
        {
            color.a -= 0.01f;
            image.color = color;
            yield return waitForSeconds;
        }
        // Destroys the parent, not just this object, so the whole panel goes with it.
        Destroy(this.gameObject.transform.parent.gameObject);
    }
}
