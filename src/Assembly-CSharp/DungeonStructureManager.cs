/*
 * Holds the structure definitions parsed from JSON and the scene's structure components, and
 * routes build requests by state. Awake initializes each cached structure with the definition
 * found by its StructureId. RequestStructureBuild unseals, builds or upgrades according to the
 * current state, checking gold first for builds and upgrades, and otherwise calls the end callback
 * at once. StructureBuilable answers the same question without acting.
 */
using UnityEngine;

public class DungeonStructureManager : GameDatabase<DungeonStructureData, DungeonStructureManager>
{
    public BaseDungeonStructure[] Structures; //월드 오브젝트에서 해당 Structure들을 캐싱한다.

    protected override void Awake()
    {
        base.Awake();

        for(int i = 0; i < Structures.Length; i++)
        {
            Structures[i].Initialize(GetObject(Structures[i].StructureId));
        }
    }

    /// <summary>
    /// Can be true only for BUILDABLE or UPGRADABLE, and then only if CheckPayment passes; a failed
    /// check also shows the shortage toast.
    /// </summary>
    public bool StructureBuilable(BaseDungeonStructure structure)
    {
        DungeonStructureData structureBaseData = GetObject(structure.StructureId);

        if (structure.stateData.currentState == StructureState.BUILDABLE
            ||
            structure.stateData.currentState == StructureState.UPGRADABLE)
        {
            return CheckPayment(structure, structureBaseData);
        }
        else
        {
            return false;
        }
    }

    public void RequestStructureBuild(BaseDungeonStructure structure, System.Action Endcallback)
    {
        DungeonStructureData structureBaseData = GetObject(structure.StructureId);
        switch(structure.stateData.currentState)
        {
            case StructureState.SEALED:
                Endcallback?.Invoke();
                break;
            case StructureState.UNSEALABLE:
                structure.Unseal(Endcallback);
                break;
            case StructureState.BUILDABLE:
                if (CheckPayment(structure, structureBaseData))
                {
                    structure.Build(Endcallback);
                }
                else
                {
                    Endcallback?.Invoke();
                }
                break;
            case StructureState.UPGRADABLE:
                if (CheckPayment(structure, structureBaseData))
                {
                    structure.Upgrade(Endcallback);
                }
                else
                {
                    Endcallback?.Invoke();
                }
                break;
            case StructureState.UPGRADE_MAX:
                Endcallback?.Invoke();
                break;
        }
    }

    /// <summary>
    /// Reads the cost at index Level, so building from Level 0 costs GoldCostArr[0] and going from
    /// level 1 to 2 costs GoldCostArr[1]. It only compares and does not deduct gold. Example: costs
    /// [100, 250], 200 gold, Level 1: 250 &gt; 200, so a toast is shown and false is returned.
    /// </summary>
    bool CheckPayment(BaseDungeonStructure structure, DungeonStructureData baseData)
    {
        bool result = false;
        if (baseData.GoldCostArr[structure.stateData.Level] <= Singleton<DataController>.Instance.assets[AssetType.GOLD])
        {
            result = true;
        }
        else
        {
            Debug.Log("골드가 부족합니다.");
            Singleton<ToastPopupManager>.Instance.Show(GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText("UI_TXT_LACK_OF_RESOURCES_FOR_BUILD"));
        }
        return result;
    }

    /// <summary>
    /// Linear search that returns the first structure whose id matches, or null.
    /// </summary>
    public BaseDungeonStructure GetStructure(string structure_id)
    {
        for(int i = 0; i < Structures.Length; i++)
        {
            if(Structures[i].StructureId == structure_id)
            {
                return Structures[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Any TYPE other than "STRUCTURE" becomes ARTIFACT. UPGRADE_STEP is cast to int. GOLD_COST is
    /// copied in order only when present and non-empty; otherwise GoldCostArr stays null.
    /// </summary>
    protected override DungeonStructureData MakeDataObject(Boomlagoon.JSON.JSONObject jsonObj)
    {
        DungeonStructureData result = new DungeonStructureData(jsonObj.GetString("STRUCTURE_ID"));
        result.StructureNameTextId = jsonObj.GetString("STRUCTURE_NAME_TEXT_ID");
        result.StructureDescTextId = jsonObj.GetString("STRUCTURE_DESC_TEXT_ID");
        result.StructureIntroduceTextId = jsonObj.GetString("STRUCTURE_INTRODUCE_TEXT_ID");

        if (jsonObj.GetString("TYPE") == "STRUCTURE")
        {
            result.type = StructureType.STRUCTURE;
        }
        else
        {
            result.type = StructureType.ARTIFACT;
        }

        result.UpgradeSteps = (int)jsonObj.GetNumber("UPGRADE_STEP");
        Boomlagoon.JSON.JSONArray goldCostArr = jsonObj.GetArray("GOLD_COST");
        if (goldCostArr != null && goldCostArr.Length > 0)
        {
            result.GoldCostArr = new int[goldCostArr.Length];
            int i = 0;
            foreach (Boomlagoon.JSON.JSONValue goldCost in goldCostArr)
            {
                result.GoldCostArr[i] = (int)goldCost.Number;
                i++;
            }
        }
        result.UnlockItemId = jsonObj.GetString("UNLOCK_ITEM_ID");

        return result;
    }
}
