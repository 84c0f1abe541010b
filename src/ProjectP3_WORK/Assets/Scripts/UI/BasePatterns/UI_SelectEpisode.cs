/*
 * Drives an episode picker on the world map, pointing the camera at one area item at a time and
 * filling the texts from the matching EpisodeData entry. InitSelection registers every area item
 * as a ProCamera2D target. Next, Prev and SetArea then change currentIndex and call MoveTo, which
 * shifts target influence onto the chosen item and runs EpisodeSelected to refresh the episode
 * number, translated title, description and area name. SelectButtonClick reports the shown episode
 * id through OnEpisodeSelected. EpisodeData and map.EpisodeAreaItems are read with the same index,
 * so entry i must describe area item i.
 */
using System;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using DG.Tweening;
using TMPro;
using UnityEngine.Purchasing;
using UnityEngine.UI;


/// <summary>
/// Serializable per-episode settings; both text ids are looked up in the translated text database
/// when the episode is shown.
/// </summary>
[System.Serializable]
public class EpisodeData
{
    public int EpisodeId;
    public string EpisodeTitleTextId;
    public string EpisodeDescriptionTextId;
    public Transform EpisodePositionOnWorldMap;
    public EpisodeSubAreaData[] SubAreas;
}

public class UI_SelectEpisode : MonoBehaviour
{
    public Button PrevItemButton;
    public Button NextItemButton;
    /// <summary>
    /// 선택 에피소드
    /// </summary>
    [SerializeField] public TextMeshProUGUI EpisodeText;
    [SerializeField] public TextMeshProUGUI EpisodeTitleText;
    [SerializeField] public TextMeshProUGUI DescriptionText;
    [SerializeField] public TextMeshProUGUI AreaNameText;
    public ProCamera2D TargetCamera;
    //월드맵
    public WorldMap map;


    public EpisodeData[] EpisodeData;
    private int currentEpisodeId;
    private int currentIndex;
    
    public Action<int> OnEpisodeSelected;

    private int lastSelectedEpisodeId;
    void Awake()
    {
        map = FindObjectOfType<WorldMap>();
    }

    /// <summary>
    /// Sets both arrows from currentIndex alone, so it has to run after every index change; e.g.
    /// with three area items, index 2 disables Next and enables Prev, and index 0 disables Prev.
    /// </summary>
    private void CheckButtonState()
    {
        if (currentIndex >= map.EpisodeAreaItems.Length - 1)
        {
            NextItemButton.interactable = false;
        }

        if (currentIndex > 0)
        {
            PrevItemButton.interactable = true;
        }

        if (currentIndex == 0)
        {
            PrevItemButton.interactable = false;
        }
        if (currentIndex < map.EpisodeAreaItems.Length - 1)
        {
            NextItemButton.interactable = true;
        }
    }
    
    /// <summary>
    /// The argument is used as a position in EpisodeAreaItems, not looked up as an episode id.
    /// Camera targets are rebuilt first because MoveTo can only weight transforms that are already
    /// in the target list.
    /// </summary>
    public void InitSelection(int id)
    {
        map.SetAreaItemVisible(true);
        TargetCamera.RemoveAllCameraTargets();
        for (int i = 0; i < map.EpisodeAreaItems.Length; i++)
        {
            TargetCamera.AddCameraTarget(map.EpisodeAreaItems[i].transform);
        }
        map.ClearAreaItemSelection();
        SetArea(id);
        CheckButtonState();
    }

    public void Next()
    {
        if (currentIndex < map.EpisodeAreaItems.Length - 1)
        {
            currentIndex++;
            MoveTo( map.EpisodeAreaItems[currentIndex].transform,EpisodeSelected);
        }
        CheckButtonState();
    }

    public void Prev()
    {
        if (currentIndex > 0)
        {
            currentIndex--;
            MoveTo(map.EpisodeAreaItems[currentIndex].transform,EpisodeSelected);
        }
        CheckButtonState();
    }

    public void SetArea(int index)
    {
        currentIndex = index;
        MoveTo(map.EpisodeAreaItems[currentIndex].transform,EpisodeSelected);
    }

    void EpisodeSelected()
    {
        currentEpisodeId =  EpisodeData[currentIndex].EpisodeId;
        EpisodeText.text = "EPISODE " + EpisodeData[currentIndex].EpisodeId;
        EpisodeTitleText.text =
            GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText(EpisodeData[currentIndex].EpisodeTitleTextId);
        DescriptionText.text = GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText(
            EpisodeData[currentIndex].EpisodeDescriptionTextId);
        AreaNameText.text = map.EpisodeAreaItems[currentIndex].Name;
    }

    public void SelectButtonClick()
    {
        if(OnEpisodeSelected != null)
            OnEpisodeSelected.Invoke(currentEpisodeId);
    }


    /// <summary>
    /// Tweens the camera to the area item's x and y over time seconds, keeping its own z, and calls
    /// OnMoveEnd only when the tween completes.
    /// </summary>
    public void MoveTo(int areaIndex, float time, Action OnMoveEnd = null)
    {
        TargetCamera.transform.DOMove(new Vector3(map.EpisodeAreaItems[areaIndex].transform.position.x, map.EpisodeAreaItems[areaIndex].transform.position.y,TargetCamera.transform.position.z), time).OnComplete(() =>
        {
            if(OnMoveEnd != null)
                OnMoveEnd();
        });
    }
    
    /// <summary>
    /// Gives the target full influence and every other camera target none, so ProCamera2D follows
    /// only it; OnMoveEnd is called right away, before the camera has finished moving.
    /// </summary>
    public void MoveTo(Transform target, Action OnMoveEnd = null)
    {
        foreach (var camTarget in TargetCamera.CameraTargets)
        {
            if (target == camTarget.TargetTransform)
            {
                camTarget.TargetInfluence = 1;
            }
            else
            {
                camTarget.TargetInfluence = 0;
            }
        }
        if(OnMoveEnd != null)
            OnMoveEnd();
    }


    void OnEnable()
    {
        
    }
    
}
