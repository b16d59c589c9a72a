/*
 * Fades the renderer's own material color to a given color over a set time, one fade at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VRFade : MonoBehaviour {

    Material mat;

    void Start () {
        mat = GetComponent<Renderer>().material;
    }

    public void StartFade(Color finalcolor, float fadetime)
    {
        // Stopping first lets a new fade take over mid-way, starting from the color reached so
        // far.
        StopAllCoroutines();
        StartCoroutine(Fade(finalcolor, fadetime));
    }

    IEnumerator Fade(Color finalcolor, float fadetime)
    {
        if (mat == null) yield break;

        float t = 0;
        Color initialColor = mat.color;
        while (t < fadetime)
        {
            mat.color = Color.Lerp(initialColor, finalcolor, t / fadetime);
            t += Time.deltaTime;
            yield return null;
        }
        // The loop can end just short of t/fadetime = 1, so this sets the exact color; with
        // fadetime 0 or less nothing changes.
        if (fadetime > 0) mat.color = finalcolor;
    }
}
