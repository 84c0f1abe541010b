/*
 * Forwards taps on the SP gauge to OnTouch subscribers, passing whether the gauge is full. Start
 * also subscribes to the gauge's change event.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SPController : MonoBehaviour
{
    public UI_GageBar spGage;
    public Action<bool> OnTouch;
    public Text Text_SkillReady;

    void Start()
    {
        spGage.OnAfterChange += OnValueChanged;
        OnValueChanged();
    }

    void OnValueChanged()
    {
        
    }

    public void OnTouchSPBar()
    {
        if (OnTouch != null)
        {
            OnTouch(spGage.IsFull());
        }
    }

}
