/*
 * Keeps an action-point value between 0 and max and mirrors it on the attached gauge bar. Filling
 * to max clamps the value, fires OnFulFill and shows the bar text; consuming floors the value at
 * zero and hides the text.
 */
using System;
using _03_Scripts.Core;
using UnityEngine;

[RequireComponent(typeof(UI_GageBar))]
public class PlayerAP : MonoBehaviour {
    private UI_GageBar apGage;
    public Action OnFulFill;
    public Action<bool>OnTouch;
    private float max = 300;
    private float current;
    public float autoGenerateAmount;
    private void Awake() {
        apGage = GetComponent<UI_GageBar>();
    }

    void Initialize() {
        max = 300;
        current = 0;
    }

    public void FillGage(float amount) {
        // Every fill that reaches max fires OnFulFill again, even when the gauge is already full:
        // 290 plus 20 clamps to 300 and fires.
        if ((current += amount) >= max) {
            current = max;
            OnMax();
        }
        apGage.SetData(current, max);
    }

    public void ConsumeGage(float amount) {
        current -= amount;
        if (current < 0) {
            current = 0;
        }
        apGage.ShowText = false;
        apGage.SetData(current, max);
    }

    public void Generate() {
        FillGage(autoGenerateAmount);
    }
    
    private void OnMax() {
        if (OnFulFill != null) {
            OnFulFill();
        }

        apGage.ShowText = true;
    }

    public void OnTouchBar() {
        if (OnTouch != null) {
            // Listeners learn whether the gauge is exactly full.
            OnTouch(current == max);
        }
    }
}
