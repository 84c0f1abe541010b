/*
 * Loads a background prefab from Resources by id, instantiates it under this object at
 * positionOffset and keeps the instance in currentBG.
 */
using UnityEngine;

public class BackgroundItem : MonoBehaviour
{
    public string Id;
    public BGM StageBGM;
}

public class BackgroundManager : Singleton<BackgroundManager>
{
    public enum BackgroundIds
    {
        MENTAL_WORLD,
        DUNGEON,
        DUNGEON_DEEPER_AREA,
        MONSTER_SWAMP,
        ALFENDRIA_FOREST,
        MAX
    }
    public Vector3 positionOffset;

    public BackgroundItem currentBG;

    public void Load(string background_id)
    {
        if(background_id == "RANDOM")
        {
            Debug.LogWarning("랜덤 맵 정보 불러오기");
            // Integer Random.Range excludes its upper bound, so MAX is never picked; a roll of 2
            // becomes DUNGEON_DEEPER_AREA.
            background_id = ((BackgroundIds)Random.Range(0, (int)BackgroundIds.MAX)).ToString();
        }

        currentBG = Instantiate<BackgroundItem>(Resources.Load<BackgroundItem>("Backgrounds/"+background_id));
        if (currentBG == null)
        {
            Debug.LogWarning("배경 맵 정보 불러오기 실패! ID = " +background_id);
        }
        // The world position is kept on parenting, but the lines below then set the local
        // position, so positionOffset alone decides placement.
        currentBG.transform.SetParent(transform, true);
        currentBG.gameObject.SetActive(true);
        currentBG.transform.localPosition = positionOffset;
    }
}
