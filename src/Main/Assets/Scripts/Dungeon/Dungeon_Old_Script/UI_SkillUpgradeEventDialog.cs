/*
 * Shows a singleton dialog for a skill upgrade. SetUp fills in the icon, level line and
 * description and returns the dialog so Show can be chained; Show passes it to UIController. The
 * upgrade particle plays when the window tweener finishes appearing.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UI_SkillUpgradeEventDialog : Singleton<UI_SkillUpgradeEventDialog>
{
	public UI_CanvasCameraPair pair;
	public Image SkillIconImage;
	public TextMeshProUGUI LevelText;
	public TextMeshProUGUI DescriptionText;
	public UnityEngine.ParticleSystem SkillUpgradeEffect;
	public UI_WindowTweener Tweener;

	private void Awake()
	{
		pair = GetComponent<UI_CanvasCameraPair>();
		Tweener.OnAppearComplete += OnAppearComplete;
	}

	void OnAppearComplete()
	{
		SkillUpgradeEffect.Play();
	}

	public UI_SkillUpgradeEventDialog SetUp(Sprite skill_icon, int level, string skill_name, string description)
	{
		SkillIconImage.sprite = skill_icon;
		// A skill named Slash at level 2 reads "Slash LV 2".
		LevelText.text = skill_name + " LV " + level;
		DescriptionText.text = description;

		return this;
	}

	public void Show()
	{
		Singleton<UIController>.Instance.AddUI(pair);
	}
}
