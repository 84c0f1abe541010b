using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 월드맵의 지역 (시작 지점, 스테이지 지역, 끝 지점). 열린 지역을 누르면 월드맵에 알린다.
/// </summary>
public class WorldAreaItem : MonoBehaviour, IPointerClickHandler {
    public int EpisodeId;
    public int EpisodeSubId;
    public WorldAreaType AreaType;
    public string Name;

    public GameObject LockObject;       // 잠긴 지역 표시
    public GameObject SelectedObject;   // 선택된 지역 표시
    public ParticleSystem UnlockEffect; // 지역이 열릴 때 연출

    public bool IsOpen = true;

    /// <summary>
    /// 지역 열림 / 잠김
    /// </summary>
    public void SetState(bool open) {
        IsOpen = open;
        if (LockObject != null) {
            LockObject.SetActive(!open);
        }
    }

    public void ShowUnlockEffect() {
        UnlockEffect.gameObject.SetActive(true);
        UnlockEffect.Play();
    }

    public void SetSelected(bool selected) {
        if (SelectedObject != null) {
            SelectedObject.SetActive(selected);
        }
    }

    public void Select() {
        GetComponentInParent<WorldMap>().SelectAreaItem(this);
    }

    public void OnPointerClick(PointerEventData eventData) {
        if (IsOpen) {
            Select();
        }
    }
}
