/*
 * Sets the stage-select header and list for a chosen episode sub-area, and passes a picked stage
 * to the battle preparation screen in story mode.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
		
public class UI_StageSelectPanel : MonoBehaviour {
	/// <summary>
	/// 에피소드 명, EpisodeData
	/// </summary>
	public TextMeshProUGUI StageTitleText;
	
	[SerializeField]
	public UI_StageListView stageListView;

	public Image StageBGImage;

	private string selectedStageId;
	private UI_StageSelectItem CurrentSelectedUIItem = null;
	private int currentEpisodeId = -1;
	private int currentEpisodeSubId = -1;
	
	private int prevEpdisodeId = -1;

	public void SetEpisode(int episode_id)
	{
	    prevEpdisodeId = currentEpisodeId;
	    currentEpisodeId = episode_id;
	}

	/// <summary>
	/// The title joins the episode and sub-area ids with a dash before the translated area name,
	/// e.g. episode 2, sub-area 3 gives 2-3 followed by the name.
	/// </summary>
	public void SetEpisode(int episode_id, EpisodeSubAreaData subArea)
	{
	    prevEpdisodeId = currentEpisodeId;
	    currentEpisodeSubId = subArea.EpisodeSubId;
	    currentEpisodeId = episode_id;
	    stageListView.Setup(episode_id, subArea.EpisodeSubId); 
	    StageTitleText.text = episode_id + "-" + this.currentEpisodeSubId + " " + GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText(subArea.AreaNameTextId);
	    StageBGImage.sprite = subArea.AreaBGSprite;
	}
	public void OnStageSelected(UI_StageSelectItem item)
	{
	    // Only a different, previously selected item is reset to a normal button, so clicking the
	    // same item twice leaves it unchanged.
	    if (CurrentSelectedUIItem != null && CurrentSelectedUIItem != item)
	    {
	        CurrentSelectedUIItem.SetNormalButton();
	    }
	    CurrentSelectedUIItem = item;
	    selectedStageId = item.GetStageItemData().StageID;
	    Singleton<GameParameter>.Instance.selectedMode = GameMode.STORY_MODE;
	    Singleton<UI_BattlePrepare>.Instance.SetStageData(item.GetStageItemData());
	    Singleton<UI_BattlePrepare>.Instance.Show();
	}

}
