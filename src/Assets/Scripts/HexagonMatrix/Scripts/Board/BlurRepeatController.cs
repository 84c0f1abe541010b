/*
 * Holds a blur at a low value for a random pause between delayMinMax.x and delayMinMax.y seconds,
 * then spikes it briefly, looping for the object's lifetime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// 주기적으로 Blur 효과로 심금을 울리는 연출 
[RequireComponent(typeof(_2dxFX_Blur))]
public class BlurRepeatController : MonoBehaviour
{
    _2dxFX_Blur blur;

    public float BlurDuration = 0.1f;
    public Vector2 delayMinMax = new Vector2(1f, 5f);
    float currentDelay;

    private void Awake()
    {
        blur = GetComponent<_2dxFX_Blur>();
    }


    IEnumerator Start()
    {
        yield return null;

        while (true)
        {
            var currentDelay = Random.Range(delayMinMax.x, delayMinMax.y);

            // The low value 0.5 holds for the random delay, and the 3.0 spike lasts BlurDuration.
            blur.Blur = 0.5f;
            yield return new WaitForSeconds(currentDelay);

            blur.Blur = 3.0f;
            yield return new WaitForSeconds(BlurDuration);
        }

    }
}
