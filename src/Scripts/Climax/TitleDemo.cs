/*
 * At start, tweens each child to a random world position in x and y from -2 to 2 and z from 0 to
 * 6, over 3 to 6 seconds. When it arrives, the child jumps back to its parent's origin and tweens
 * to the same target once more, with a new random duration.
 */
using UnityEngine;
using Spine.Unity;
using DG.Tweening;

public class RandomMover : MonoBehaviour
{
    public GameObject[] childs;

    // Start is called before the first frame update
    void Start()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            var child = transform.GetChild(i).gameObject;

            var randX = Random.Range(-2f, 2f);
            var randY = Random.Range(-2f, 2f);
            var randZ = Random.Range(0f, 6f);

            child.transform.DOMove(new Vector3(randX, randY, randZ), Random.Range(3f, 6f)).OnComplete(() =>
            {
                child.transform.localPosition = Vector3.zero;
                child.transform.DOMove(new Vector3(randX, randY, randZ), Random.Range(3f, 6f));
            });
        }

    }

    // Update is called once per frame
    void Update()
    {

    }


}
