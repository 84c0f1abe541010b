/*
 * Moves a dungeon building through sealed, remains and built states, showing only the seal, the
 * build icon or the building for each one. StartSealBreak plays a gathering particle, waits two
 * seconds, then fades the seal's alpha towards 1 over about a second. It then plays the break
 * particle, switches to REMAINS and fires AfterBreakSeal. StartBuild switches to BUILDING and
 * fires AfterBuild.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class TempDungeonBuilding : MonoBehaviour
{

    public enum State
    {
        SEALED,
        REMAINS,
        BUILDING,
    }
    public State currentState = State.SEALED;
    public _2dxFX_Distortion_Additive BlockSeal;
    public ParticleSystem GetheringParticle;
    public ParticleSystem SealBreakParticle;
    public GameObject BuildIcon;
    public GameObject BuildingObject;
    public bool IsEnable = true;
    public int unlockProgressId;
    public UnityEvent AfterBreakSeal;
    public UnityEvent AfterBuild;

    

    // Start is called before the first frame update
    void Start()
    {
        // Applies the state chosen in the inspector so the visible objects match it from the first
        // frame.
        ChangeState(currentState);
    }

    public void ChangeState(State _state)
    {
        currentState = _state;
        switch (currentState)
        {
            case State.SEALED:
                BlockSeal.gameObject.SetActive(true);
                BuildIcon.SetActive(false);
                BuildingObject.SetActive(false);
                break;
            case State.REMAINS:
                BlockSeal.gameObject.SetActive(false);
                BuildIcon.SetActive(true);
                BuildingObject.SetActive(false);
                break;
            case State.BUILDING:
                BlockSeal.gameObject.SetActive(false);
                BuildIcon.SetActive(false);
                BuildingObject.SetActive(true);
                break;
        }
    }


    public void RequestSealBreak()
    {
        
    }

    public void RequestBuild()
    {
       
        
    }

    public void StartBuild()
    {
        currentState = State.BUILDING;
        ChangeState(State.BUILDING);
        AfterBuild.Invoke();
    }

    public void StartSealBreak()
    {
        StartCoroutine(ieSealBreak());
    }

    IEnumerator ieSealBreak()
    {
        var delta = 0f;
        var DELTACOUNT = 1f;
        var defAlpha = BlockSeal._Alpha;

        GetheringParticle.Play();
        yield return new WaitForSeconds(2f);

        while (delta < DELTACOUNT)
        {
            // Alpha moves linearly from its starting value to 1; starting at 0.2 with half a
            // second elapsed, it is 0.2 + 0.8 × 0.5 = 0.6.
            BlockSeal._Alpha = Mathf.Lerp(defAlpha, 1f, (delta/DELTACOUNT));
            delta += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        SealBreakParticle.Play();
        // The state switches before AfterBreakSeal fires, so listeners already see REMAINS.
        ChangeState(State.REMAINS);
        AfterBreakSeal.Invoke();

    }
}
