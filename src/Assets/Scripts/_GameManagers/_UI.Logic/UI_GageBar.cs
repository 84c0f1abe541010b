/*
 * Gauge bar that tweens an Image fill to current/total and can label it with a custom text,
 * "current / max" or a live percentage. Fill, Consume and SetData all go through ChangeFillAmount.
 * That method tweens the bar, updates the label, raises OnAfterChange and, once the amount reaches
 * the total, OnFull. Consume raises OnEmpty at zero, a second image trails the bar, and Update can
 * pin the bar to a target object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

//MonoBehavior를 기반으로 한 ObjectUI클래스

public class UI_GageBar : MonoBehaviour
{
    
    [Header("UI Elements")]
    public Image Background;
    public Image BarBackground;
    public Image Bar;

    public Text AmountText;
    public TextMeshProUGUI AmountTMText;

    [Header("Properties")]
    public GageBarType gageBarType;

    public bool UsePin;
    public GameObject pinTarget;
    public Vector3 correction;

    public bool UseFulfilEffect;
    public ParticleSystem GageFullEffect;

    public bool InitShowText = false;

    /// <summary>
    /// Uses whichever label is attached, legacy Text first; with neither, the getter returns true
    /// and the setter only logs a warning.
    /// </summary>
    public bool ShowText
    {
        get
        {
            if(AmountText != null)
            {
                return AmountText.enabled;
            }
            else if(AmountTMText != null)
            {
                return AmountTMText.enabled;
            }
              
            return true;
        }
        set
        {
            if(AmountText !=null)
                AmountText.enabled = value;
            else if(AmountTMText !=null)
            {
                AmountTMText.enabled = value;
            }
            else
            {
                Debug.LogWarning("현재 GageBar에 연결된 텍스트 에셋이 없습니다.");
            }
        }
    }

    private float totalAmount = 0;
    private float currentAmount = 0;
    public AnimationCurve curve;


    public Action OnFull;
    public Action OnEmpty;
    public Action OnAfterChange;

    void Awake()
    {
        Background = GetComponent<Image>();

        if(BarBackground != null)
        {
            BarBackground.fillAmount = 0;
        }

        Bar.fillAmount = 0;

        if(AmountText != null)
        {
            AmountText.text = string.Empty;           
        }

        if(AmountTMText!=null)
        {
            AmountTMText.text = string.Empty;
        }
        ShowText = InitShowText;
    }

    private void Start()
    {
        if(BarBackground != null)
        {
            BarBackground.DOFade(0.5f, 0.5f).SetLoops(-1, LoopType.Yoyo);
        }
    }

    ///비율만.
    public void Fill(float amount)
    {
        // Adds without clamping; ChangeFillAmount clamps to the total only after starting the
        // tween.
        currentAmount += amount;
        ChangeFillAmount();
    }

    ///비율만.
    public void Consume(float amount)
    {
        currentAmount -= amount;
        // Zero or below clamps to 0 and raises OnEmpty before the bar is redrawn.
        if (currentAmount <= 0)
        {
            currentAmount = 0;

            if (OnEmpty != null)
                OnEmpty.Invoke();
        }

        ChangeFillAmount();
    }

    public void SetData(float amount, float total)
    {
        totalAmount = total;
        currentAmount = amount;
        ChangeFillAmount();
    }

    /// <summary>
    /// A two-argument call binds to the overload above, since C# prefers the candidate needing no
    /// default argument, so labels change only when a text is passed.
    /// </summary>
    public void SetData(float amount, float total, string text = "")
    {
        totalAmount = total;
        currentAmount = amount;

        if(gageBarType == GageBarType.CUSTOM)
        {
            if (AmountTMText != null)
            {
                AmountTMText.text = text;
            }
            if (AmountText != null)
            {
                AmountText.text = text;
            }
        }     
        
        ChangeFillAmount();
    }

   


    void ChangeFillAmount()
    {
        // Kills every tween on the bar image, both the fill and a running full-gauge fade loop, so
        // the new state starts clean.
        Bar.DOKill(false);

        Bar.DOFillAmount(currentAmount / totalAmount, 0.2f);

        if (BarBackground != null)
        {
            // The background takes 1 s on the curve against the bar's 0.2 s, so it trails the bar;
            // its alpha is reset to 1 on each change.
            DOTweenModuleUI.DOFillAmount(BarBackground, currentAmount / totalAmount, 1f).SetEase(curve);
            BarBackground.color = new Color(BarBackground.color.r, BarBackground.color.g, BarBackground.color.b, 1f);
        }

        if (gageBarType == GageBarType.CURRENT_AND_MAX)
        {
            if(AmountText != null)
            {
                // N0 rounds and groups, e.g. 1234.6 of 5000 shows as "1,235 / 5,000" with the
                // current culture's separator.
                AmountText.text = (currentAmount).ToString("N0") + " / " + (totalAmount).ToString("N0");
            }
            if (AmountTMText != null)
            {
                AmountTMText.text = (currentAmount).ToString("N0") + " / " + (totalAmount).ToString("N0");                
            }        
        }       

        if (OnAfterChange != null)
            OnAfterChange.Invoke();

        // The tween and label above use the unclamped value; e.g. 12 of 10 is clamped to 10 here,
        // which then makes IsFull true.
        if (currentAmount >= totalAmount)
        {
            currentAmount = totalAmount;
            if(UseFulfilEffect)
            {
                if(GageFullEffect != null)
                {
                    GageFullEffect.Play();
                }

                Bar.DOFade(0.5f, 0.5f).SetLoops(-1, LoopType.Yoyo);
            }            

            if (OnFull != null)
                OnFull.Invoke();
        }
        else
        {
            if(UseFulfilEffect)
            {
                Bar.DOFade(1f, 0f);
                if(GageFullEffect != null)
                {
                    GageFullEffect.Stop();
                }
            }            
        }
    }

    void Update()
    {
        if(UsePin && pinTarget!=null)
        {
            transform.position = new Vector3(pinTarget.transform.position.x + correction.x, pinTarget.transform.position.y + correction.y, transform.position.z);
        }

        if(gageBarType == GageBarType.PROGRESS_PERCENT)
        {
            if(AmountTMText!=null)
            {
                // Reads the tweened fill every frame, so the text counts along with the animation,
                // e.g. 0.4567 shows "45.7%".
                AmountTMText.text = string.Format("{0:f1}%", Bar.fillAmount * 100);
            }

            if(AmountText!=null)
            {
                AmountText.text = string.Format("{0:f1}%", Bar.fillAmount * 100);
            }
        }
    }

    /// <summary>
    /// 비율, 골드 등 필 암울가 1.00(100%)로 완료 된 상태일때 True 아니면 False가 반환됩니다.
    /// </summary>
    /// <returns></returns>
    public bool IsFull()
    {
        // Exact equality, which holds after ChangeFillAmount clamps an amount at or above the
        // total.
        return currentAmount == totalAmount;
    }

    public enum GageBarType
    {
        CUSTOM,
        CURRENT_AND_MAX,
        PROGRESS_PERCENT,
    }
}
