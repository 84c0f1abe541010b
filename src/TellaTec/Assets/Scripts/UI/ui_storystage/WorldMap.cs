using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 스토리 모드 월드맵. 지역 아이템들과 맵 위의 캐릭터를 관리하고, 지역이 눌리면 알린다.
/// </summary>
public class WorldMap : MonoBehaviour {
    /// <summary>
    /// 에피소드 대표 지역들
    /// </summary>
    public WorldAreaItem[] EpisodeAreaItems = new WorldAreaItem[0];

    /// <summary>
    /// 맵 위의 플레이어 캐릭터
    /// </summary>
    public Transform Character;

    /// <summary>
    /// 지역이 눌렸을 때
    /// </summary>
    public Action<WorldAreaItem> OnEpisodePointClick;

    private List<WorldAreaItem> areaItems = new List<WorldAreaItem>();

    private void Awake() {
        areaItems.AddRange(GetComponentsInChildren<WorldAreaItem>(true));
    }

    public WorldAreaItem GetWorldAreaItem(int episode_id, int sub_id) {
        return areaItems.Find(x => x.EpisodeId == episode_id && x.EpisodeSubId == sub_id);
    }

    public void SetCharacterPositionAtAreaItem(WorldAreaItem item) {
        Character.position = item.transform.position;
    }

    public void SetAreaItemVisible(bool visible) {
        foreach (var item in areaItems) {
            item.gameObject.SetActive(visible);
        }
    }

    public void ClearAreaItemSelection() {
        foreach (var item in areaItems) {
            item.SetSelected(false);
        }
    }

    /// <summary>
    /// 지역 선택 : 선택 표시를 옮기고 알린다.
    /// </summary>
    public void SelectAreaItem(WorldAreaItem item) {
        ClearAreaItemSelection();
        item.SetSelected(true);
        if (OnEpisodePointClick != null) {
            OnEpisodePointClick(item);
        }
    }
}
