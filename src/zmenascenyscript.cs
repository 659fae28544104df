/*
 * Steps through a fixed series of images with captions: each Space press advances the index and
 * runs a coroutine that fades the image and caption out, swaps both, then fades them back in.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using TMPro;

public class zmenascenyscript : MonoBehaviour
{
    public RawImage ObrazekSceny;
    public TextMeshProUGUI Nadpis;

    public List<Texture> Textury;
    public List<string> Texty;

    public float fadeDuration = 1f;

    int scena = 0;

    void Start()
    {
        ObrazekSceny.texture = Textury[0];
        Nadpis.text = Texty[scena];
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            // Stops at index 4, so both lists need at least five entries.
            if (scena != 4)
            {
                scena++;
                StartCoroutine(FadeChange(Textury[scena], Texty[scena]));
            }

        }
    }
    IEnumerator FadeChange(Texture newTexture, string newText)
    {
        float t = 0f;
        // Fade out
        while (t < fadeDuration)
        {
            t += Time.deltaTime;
            // With fadeDuration 1, half a second in gives alpha 0.5.
            float a = 1f - (t / fadeDuration);
            SetAlpha(a);
            yield return null;
        }

        // Změna textury a textu
        ObrazekSceny.texture = newTexture;
        Nadpis.text = newText;

        // Fade in
        t = 0f;
        while (t < fadeDuration)
        {
            t += Time.deltaTime;
            float a = (t / fadeDuration);
            SetAlpha(a);
            yield return null;
        }

        // Pins alpha to exactly 1, since the last loop step can overshoot it.
        SetAlpha(1f);
    }

    void SetAlpha(float a)
    {
        Color c = ObrazekSceny.color;
        c.a = a;
        ObrazekSceny.color = c;

        Color c2 = Nadpis.color;
        c2.a = a;
        Nadpis.color = c2;
    }
}
