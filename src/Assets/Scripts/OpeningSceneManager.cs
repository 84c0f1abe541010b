/*
 * Plays the opening scene. Both skeletons stay hidden for 3.5 seconds, then appear at twice their
 * size, while a timeline of SpineTimelineAniData entries starts animations at set times.
 */
using Spine;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SpineTimelineAniData
{
    public float time;

    public SkeletonAnimation target;

    public CharacterState spineAnimationType;

    public string aniname;

    public bool loop;

    /// <summary>
    /// Marks an entry as fired so it plays only once; an entry saved with this set to true never
    /// plays.
    /// </summary>
    public bool isRun;
}

public class OpeningSceneManager : MonoBehaviour
{
    public SkeletonAnimation kerberos;
    public SkeletonAnimation novice;
    public ParticleSystem clearPtc;

    public SpineTimelineAniData[] animDatas;

    [SpineAnimation]
    public string[] spineAnimationNames = new string[14];

    // Start is called before the first frame update
    IEnumerator Start()
    {
        kerberos.transform.localScale = Vector3.zero;
        novice.transform.localScale = Vector3.zero;

        yield return new WaitForSeconds(3.5f);

        kerberos.transform.localScale = Vector3.one * 2f;
        novice.transform.localScale = Vector3.one * 2f;

        var curTime = 0f;

        // curTime counts from the end of the wait, so an entry with time 1 starts about 4.5
        // seconds into the scene. The loop runs for the life of the object.
        while (true)
        {
            foreach (var animData in animDatas)
            {
                if (curTime >= animData.time && animData.isRun == false)
                {
                    animData.isRun = true;

                    animData.target.AnimationState.SetAnimation(0, animData.aniname, animData.loop);

                }
            }
            yield return null;
            curTime += Time.deltaTime;
        }

    }

    // Update is called once per frame
    void Update()
    {      
    }

    public void PlayClearParticle()
    {
        clearPtc.Play();
    }
}
