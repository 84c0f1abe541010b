/*
 * Drives a character's overhead status bar. It shows or hides the HP gauge, SP gauge and AP
 * background according to ViewType, passes AP values to the dot-number display, and pulses two
 * alert images while AP is zero. It also keeps a row of buff icons keyed by skill id. Awake zeroes
 * the gauges and hooks the AP number's update event, and OnEnable applies the view type. AddBuff
 * and RemoveBuff keep IconList in step with the icon objects under BuffListRoot.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CharacterStatusBar : MonoBehaviour
{
    #region PROPERTIES
    // View type
    public enum StatusBarViewType
    {
        ALL,                // HP + SP Bar + AP
        HP_BAR_ONLY,        // HP Bar Only
        HP_BAR_AND_AP,      // HP + Number of AP
        HP_BAR_AND_SP,      // HP + SP Bar
        /// <summary>
        /// MAX has no case in UpdateUI, so a bar set to MAX keeps whichever elements were last
        /// active.
        /// </summary>
        MAX,

    }

    [Header("UI Elements")]
    public UI_GageBar hpGage;               // Health gauge
    public UI_GageBar spGage;               // Skill point gauge
    public UI_DotNumber apNumber;           // Number of AP
    public Image apBG;                      // AP BG
    public UI_Pin pin;                      // Pin
    public Image AlertImage;                // Alert prefab
    public Image AlertImage2;                // Alert prefab
    public Canvas canvas; //다른 캐릭터와 오버랩 문제 해결

    [Header("Properties")]
    public StatusBarViewType ViewType;      // View type


    /// <summary>
    /// Read from AlertImage in Awake. The pulse scales both alert images to 1.2 times this value,
    /// and the reset writes it back to both, so they share AlertImage's starting scale.
    /// </summary>
    private Vector3 originalLocalScale; //원래 크기를 알고있어야 복구 가능

    private void Awake()
    {
        // hpGage is used without a null check here and in UpdateUI, so it must be assigned; both
        // gauges get SetData(0, 1) before any real value arrives.
        hpGage.SetData(0, 1);
        if (spGage != null)
            spGage.SetData(0, 1);
        if (AlertImage != null)
        {
            originalLocalScale = AlertImage.gameObject.transform.localScale;
            // The AP listener is attached only when AlertImage exists, which lets OnNumberUpdated
            // use the alert images without null checks; AlertImage2 must be assigned whenever
            // AlertImage is.
            if (apNumber != null)
                apNumber.OnNumberUpdated += OnNumberUpdated;
            // Zero-duration fades hide both alerts immediately.
            AlertImage.DOFade(0, 0);
            AlertImage2.DOFade(0, 0);
        }
    }

    private void OnEnable()
    {
        // Re-applying on every enable means a changed ViewType takes effect the next time the bar
        // is shown.
        UpdateUI();
    }

    // Update by switch
    public void UpdateUI()
    {
        // AP visibility is switched through apBG alone; apNumber itself is never toggled here.
        switch (ViewType)
        {
            #region ALL STATUSBAR TYPE
            case StatusBarViewType.ALL:
                hpGage.gameObject.SetActive(true);

                if (spGage != null)
                    spGage.gameObject.SetActive(true);
                if (apBG != null)
                    apBG.gameObject.SetActive(true);
                break;
            #endregion ALL STATUSBAR TYPE


            #region HP STATUSBAR TYPE
            case StatusBarViewType.HP_BAR_ONLY:
                hpGage.gameObject.SetActive(true);

                if (spGage != null)
                    spGage.gameObject.SetActive(false);
                if (apBG != null)
                    apBG.gameObject.SetActive(false);

                break;
            #endregion HP STATUSBAR TYPE

            #region HP AND AP STATUSBAR TYPE
            case StatusBarViewType.HP_BAR_AND_AP:
                hpGage.gameObject.SetActive(true);

                if (spGage != null)
                    spGage.gameObject.SetActive(false);
                if (apBG != null)
                    apBG.gameObject.SetActive(true);
                break;
            #endregion HP AND AP STATUSBAR TYPE

            #region HP AND SP STATUSBAR TYPE
            case StatusBarViewType.HP_BAR_AND_SP:
                hpGage.gameObject.SetActive(true);
                if (spGage != null)
                    spGage.gameObject.SetActive(true);
                if (apBG != null)
                    apBG.gameObject.SetActive(false);
                break;
            #endregion HP AND SP STATUSBAR TYPE
        }
    }

    public void SetSortOrder(int order)
    {
        // Example: order 5 gives a canvas sorting order of 105.
        canvas.sortingOrder = order + 100;
    }

    public void SetAP(int ap)
    {
        if (apNumber != null)
            apNumber.Number = ap;
    }

    private void OnNumberUpdated(int updated_number)
    {
        // Example: AP dropping to 0 starts two endless yoyo loops per image, scaling to 1.2 times
        // and fading between 0 and 1 every 0.5 s; any nonzero value stops them.
        if (updated_number == 0)
        {
            AlertImage.DOFade(0, 0);
            AlertImage.transform.DOScale(originalLocalScale * 1.2f, 0.5f).SetLoops(-1, LoopType.Yoyo);
            AlertImage.DOFade(1, 0.5f).SetLoops(-1, LoopType.Yoyo);

            AlertImage2.DOFade(0, 0);
            AlertImage2.transform.DOScale(originalLocalScale * 1.2f, 0.5f).SetLoops(-1, LoopType.Yoyo);
            AlertImage2.DOFade(1, 0.5f).SetLoops(-1, LoopType.Yoyo);
        }
        else
        {
            // Tweens are killed on both the image (fade) and its transform (scale) before
            // resetting, otherwise the infinite loops would keep overwriting alpha and scale.
            AlertImage.DOKill();
            AlertImage.transform.DOKill();
            AlertImage.DOComplete();
            AlertImage.DOFade(0, 0);
            AlertImage.gameObject.transform.localScale = originalLocalScale;

            AlertImage2.DOKill();
            AlertImage2.transform.DOKill();
            AlertImage2.DOComplete();
            AlertImage2.DOFade(0, 0);
            AlertImage2.gameObject.transform.localScale = originalLocalScale;
        }
    }

    /// <summary>
    /// Each entry's slotItem is cast to SlotItem_Skill, so every icon made from BuffIconPrefab must
    /// carry that item type.
    /// </summary>
    public List<Slot> IconList = new List<Slot>();
    public GameObject BuffIconPrefab;
    public Transform BuffListRoot;

    public void AddBuff(string skill_id, HXBaseBuff buff)
    {
        // An existing icon with the same skill id is removed first, so re-applying a buff replaces
        // its icon instead of adding a second.
        for (int i = 0; i < IconList.Count; i++)
        {
            if ((IconList[i].slotItem as SlotItem_Skill).SkillId == skill_id)
            {
                RemoveBuff(skill_id);
            }

        }
        SkillRawData skill_data = GameDatabase<SkillRawData, SkillRawDataManager>.Instance.GetObject(skill_id);
        GameObject obj = GameObject.Instantiate(BuffIconPrefab);
        // Passing false keeps the prefab's local layout instead of preserving its world position
        // under BuffListRoot.
        obj.transform.SetParent(BuffListRoot, false);
        Slot a = obj.GetComponent<Slot>();
        (a.slotItem as SlotItem_Skill).SetSkillData(skill_data,false, buff);
        IconList.Add(a);
    }

    public void RemoveBuff(string skill_id)
    {
        for (int i = 0; i < IconList.Count; i++)
        {
            var icon = IconList[i];
            if ((icon.slotItem as SlotItem_Skill).SkillId == skill_id.ToString())
            {
                IconList.Remove(icon);
                Destroy(icon.gameObject);
                // Stops at the first match, so one call removes one icon.
                break;
            }
        }
    }
    #endregion PROPERTIES
}
