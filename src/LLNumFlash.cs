/*
 * Pulses the emission power of an Image's material while flashing is on. StartFlash builds and
 * caches a material from flashShader, assigns it to the Image and starts the Flashing coroutine.
 * StopFlash clears isFlashing, zeroes the power and removes the material. flashColor is applied
 * only when the cached material is created.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class LLNumFlash : MonoBehaviour
{
    public Shader flashShader;
    public Color flashColor;

    private readonly string _emissionColor = "_EMISSION";
    private readonly string _emissionPower = "_EMISSIONPOWER";

    private bool isFlashing = false;

    private Material mat;
    
    public void StartFlash()
    {
        if (mat == null || (mat != null && (!mat.HasProperty(_emissionColor) || !mat.HasProperty(_emissionPower))))
        {
            mat = new Material(flashShader);
            mat.EnableKeyword(_emissionColor);
            mat.SetColor(_emissionColor, flashColor);
            mat.DisableKeyword(_emissionColor);
        }

        transform.GetComponent<Image>().material = mat;
        mat.EnableKeyword(_emissionPower);
        StartCoroutine(Flashing(mat));
    }

    public void StopFlash()
    {
        isFlashing = false;
        if (mat != null && mat.HasProperty(_emissionPower) && mat.IsKeywordEnabled(_emissionPower))
        {
            mat.SetFloat(_emissionPower, 0);
            mat.DisableKeyword(_emissionPower);
            transform.GetComponent<Image>().material = null;
        } 
    }

    /// <summary>
    /// Power swings between -0.2 and 0.2 at 0.2 per second, so each sweep takes 2 s. It starts at
    /// 0.3, so the first frame clamps it to 0.2 and turns it downward.
    /// </summary>
    IEnumerator Flashing(Material mat)
    {
        float maxBrightness = 0.2f;
        float minBrightness = -0.2f;

        float step = maxBrightness - minBrightness;
        float power = mat.GetFloat(_emissionPower);
        bool isAdd = true;
        isFlashing = true;
        power = maxBrightness + step * 0.25f;
        // isFlashing is checked after each yield, so once StopFlash runs, the loop exits without
        // overwriting its zero.
        while (isFlashing)
        {
            if (isAdd)
            {
                if (power < maxBrightness)
                {
                    power += Time.deltaTime * step / 2;
                }
                else
                {
                    power = maxBrightness;
                    isAdd = false;
                }
            }
            else
            {
                if (power > minBrightness)
                {
                    power -= Time.deltaTime * step / 2;
                }
                else
                {
                    power = minBrightness;
                    isAdd = true;
                }
            }

            mat.SetFloat(_emissionPower, power);
            yield return null;
        }
    }
}
