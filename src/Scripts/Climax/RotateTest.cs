/*
 * After one second, turns the object to 90 degrees about Y and back to 0, one second each, as a
 * single DOTween sequence. It logs when each half finishes and plays once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class RotateTest : MonoBehaviour
{
    IEnumerator Start()
    {
        yield return new WaitForSeconds(1f);

        Sequence s = DOTween.Sequence();
        s.Append(transform.DORotate(new Vector3(0f, 90f, 0f), 1f).OnComplete(() =>
        {
            Debug.Log("Half");
        }));
        s.Append(transform.DORotate(new Vector3(0f, 0f, 0f), 1f).OnComplete(() =>
        {
            Debug.Log("End");
        }));
        s.SetLoops(1);
    }

    void Update()
    {

    }
}
