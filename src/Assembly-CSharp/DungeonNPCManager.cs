/*
 * Spawns the player's monster deck as lobby villagers and shows or hides them as a group. Start
 * reads the deck from BlockMonsterListDM and creates one villager per deck slot at the matching
 * spawn point, parented to this object and scaled 1.5x. HideAllPets and ShowAllPets toggle every
 * spawned villager; the structure animations use them while the camera is focused on a building.
 */
using System.Collections.Generic;
using UnityEngine;

public class DungeonNPCManager : Singleton<DungeonNPCManager>
{
    public Transform[] VillagerSpawnPoints;
    public GameObject VillagerPrefab;
    List<VilliageCharacterController> villagerList = new List<VilliageCharacterController>();
    List<int> playerMonsterDeck;

    protected override void Start()
    {
        base.Start();
        Initialize();
    }

    bool Initialized;

    void Initialize()
    {
        playerMonsterDeck = Singleton<BlockMonsterListDM>.Instance.GetPlayerMonsterDeck();

        // Loops playerMonsterDeckSize times, so both the deck and VillagerSpawnPoints need at
        // least that many entries.
        for (int i = 0; i < BlockMonsterListDM.playerMonsterDeckSize; i++)
        {
            GameObject go = InstantiateCharacter(playerMonsterDeck[i].ToString());
            villagerList.Add(go.GetComponent<VilliageCharacterController>());
            // Parented with worldPositionStays false, then moved in world space onto its spawn
            // point.
            go.transform.SetParent(transform, false);
            go.transform.position = VillagerSpawnPoints[i].position;
            go.transform.localScale = Vector3.one * 1.5f;
        }

        Initialized = true;
    }

    /// <summary>
    /// Returns null with a warning for an unknown id. Otherwise it clones VillagerPrefab, replaces
    /// its Spine data with the monster's spineDataID (or "303" if that asset is missing),
    /// reinitialises the skeleton and the controller's animations, and names the clone
    /// DataID_translatedName.
    /// </summary>
    public GameObject InstantiateCharacter(string id)
    {
        BlockMonsterData data = GameDatabase<BlockMonsterData, BlockMonsterDataManager>.Instance.GetObject(id);
        GameObject result = null;
        if (data != null)
        {
            result = Instantiate(VillagerPrefab);

            result.GetComponent<Spine.Unity.SkeletonAnimation>().skeletonDataAsset.Clear();

            Spine.Unity.SkeletonDataAsset sda = Resources.Load<Spine.Unity.SkeletonDataAsset>(data.spineDataID);
            if (sda == null)
            {
                sda = Resources.Load<Spine.Unity.SkeletonDataAsset>("303");
            }
            result.GetComponent<Spine.Unity.SkeletonAnimation>().skeletonDataAsset = sda;
            result.GetComponent<Spine.Unity.SkeletonAnimation>().Initialize(true);

            result.GetComponent<HXCharacterController>().InitSkeltonAni();

            result.name = data.DataID + "_" + data.GetTranslatedNameText();
        }
        else
        {
            Debug.LogWarning("블록 몬스터 생성 실패 : 아이디가 존재하지 않습니다( " + id + " )");
        }

        return result;
    }

    public void HideAllPets()
    {
        foreach (VilliageCharacterController vc in villagerList)
        {
            vc.gameObject.SetActive(false);
        }
    }

    public void ShowAllPets()
    {
        foreach (VilliageCharacterController vc in villagerList)
        {
            vc.gameObject.SetActive(true);
        }
    }
}
