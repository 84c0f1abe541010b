/*
 * Enables or disables a button depending on whether a required dungeon structure has been built, a
 * stage has been cleared, or both, and shows NeedBuildPanel while the requirements are unmet.
 * Start looks up the structure once and applies the state. It then subscribes UpdateUI to the
 * structure's OnStateChanged so the button refreshes when that state changes, and OnDestroy
 * removes the subscription.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class FunctionAvailableChecker : MonoBehaviour
{
    [Header("[건물 건설 요구 사항]")]
    public bool NeedStructure = false;
    public string targetStructureId = string.Empty;
    BaseDungeonStructure TargetStructure;


    [Header("[스테이지 클리어 요구사항]")]
    public bool NeedStageClear = false;
    public string StageID = string.Empty;

    [Header("[UI 구성요소]")]
    public GameObject NeedBuildPanel;
    public UI_CanvasCameraPair TargetUI;
    Button thisButton;

    private void Awake()
    {
        thisButton = GetComponent<Button>();
    }   

    public bool Enable
    {
        // Returns false when neither requirement flag is set. With both flags set, the structure
        // must have a Level above 0 and the stage must be cleared; a level of 0 skips the stage
        // check.
        get
        {
            bool result = false;

            if (NeedStructure)
            {
                if (TargetStructure == null)
                {
                    return false;
                }

                result = TargetStructure.stateData.Level > 0;
            }

            if (NeedStageClear)
            {
                // 구조물과 함께 스테이지 클리어 필요
                if (NeedStructure)
                {
                    if (result)
                    {
                        result = GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.IsStageCleared(StageID);
                    }
                }
                // 스테이지만 클리어 필요
                else
                {
                    result = GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.IsStageCleared(StageID);
                }
            }

            return result;
        }
    }

    public void SetLock(bool isLock)
    {
        if (isLock)
        {
            // The lock is not stored, so a later UpdateUI, such as one from OnStateChanged, sets
            // interactable from Enable again.
            thisButton.interactable = false;
        }
        else
        {
            UpdateUI();
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        if (NeedStructure)
        {
            TargetStructure = GameDatabase<DungeonStructureData, DungeonStructureManager>.Instance.GetStructure(targetStructureId);
        }

        UpdateUI();

        if (NeedStructure && TargetStructure != null)
        {
            TargetStructure.OnStateChanged += UpdateUI;
        }
    }

    void UpdateUI()
    {
        thisButton.interactable = Enable;
        NeedBuildPanel.gameObject.SetActive(!Enable);
    }

    void OnDestroy()
    {
        if (TargetStructure != null)
        {
            TargetStructure.OnStateChanged -= UpdateUI;
        }
    }
}
