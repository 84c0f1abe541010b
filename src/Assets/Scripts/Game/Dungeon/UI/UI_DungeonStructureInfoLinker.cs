/*
 * Opens the structure info dialog for the assigned dungeon structure and subscribes to its state
 * changes in Awake, so TargetStructure must be assigned before then.
 */
using TMPro;
using UnityEngine;

public class UI_DungeonStructureInfoLinker : MonoBehaviour
{
    public BaseDungeonStructure TargetStructure;
    public TextMeshProUGUI StructureLevelText;

    private void Awake()
    {
        TargetStructure.OnStateChanged += UpdateUI;
    }

    void UpdateUI() {
    }

    public void OnLinkTargetStructureInfo()
    {
        Singleton<UI_DungeonStructureInfoDialog>.Instance.Setup(TargetStructure).Show();
    }
}
