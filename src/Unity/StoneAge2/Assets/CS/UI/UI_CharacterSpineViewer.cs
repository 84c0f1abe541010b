/*
 * Shows the Spine skeleton of whichever character the linked select manager reports, looping its
 * idle animation.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Spine.Unity;

public class UI_CharacterSpineViewer : MonoBehaviour
{
    public UI_CharacterSelectManager characterSelectManager;
    public SkeletonGraphic spineGraphic;
    bool Initialized = false;

    private void Start()
    {
        characterSelectManager.OnCharacterSelect += OnCharacterSelect;
    }

    void Initialize()
    {
        Initialized = true;
    }

    public void LoadCharacterSpine(string id)
    {
        // Unlike the level-up screen, the id is used without lowercasing, so id "Abc" loads
        // "Abc_SkeletonData".
        SkeletonDataAsset data_asset = Resources.Load<SkeletonDataAsset>(id + "_SkeletonData");

        if (data_asset == null)
            data_asset = Resources.Load<SkeletonDataAsset>("303");  // 만일 null 일경우 UnKown 로드

        spineGraphic.skeletonDataAsset = data_asset;
        spineGraphic.Initialize(true);

        // The skeleton is reinitialized before the animation is set, so track 0 restarts on idle
        // for each selection.
        spineGraphic.AnimationState.SetAnimation(0, "idle", true);
    }

    void OnCharacterSelect(UI_CharacterSelectItem item)
    {
        LoadCharacterSpine(item.CharacterId);
    }
}
