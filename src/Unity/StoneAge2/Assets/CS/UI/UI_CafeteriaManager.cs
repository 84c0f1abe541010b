/*
 * Singleton cafeteria screen that switches between panels and resets to the first panel whenever
 * its UI pair is added. It starts cooking with a random success roll and then refreshes the recipe
 * list.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class UI_CafeteriaManager : Singleton<UI_CafeteriaManager>
{
    UI_CanvasCameraPair pair;

    public GameObject[] Panels;

    [Header("UI Elements")]
    public TextMeshProUGUI WorkTimeText;
    public TextMeshProUGUI DescriptionText;
    public Button StartCookingButton;
    public Button CancelCookingButton;
    public Button FinishImmediatlyButton;

    public UI_RecipeListView RecipeListView;

    public UI_CookingScene cookingScene;

    [Header("Manage Values")]
    public float CookingSuccessRate = 0.85f;

    private void Awake()
    {
        pair = GetComponent<UI_CanvasCameraPair>();
    }

    protected override void Start()
    {
        base.Start();

        pair.OnAdded += () =>
        {
            // 늘 첫번째 Page가 보여야..
            SetPage(0);
        };
    }

    public void SetPage(int index)
    {
        // Only the panel matching index stays active; an out-of-range index hides all of them.
        for (int i = 0; i < Panels.Length; i++)
        {
            Panels[i].SetActive(index == i);
        }       
    }

    private void OnEnable()
    {
        cookingScene.gameObject.SetActive(false);
    }

    public void StartCooking(Sprite ingrediantSprite, string itemId)
    {
        // Random.value is in 0 to 1 inclusive, so with the 0.85 default a roll of 0.85 succeeds
        // and 0.9 fails.
        bool success = Random.value <= CookingSuccessRate;
        cookingScene.gameObject.SetActive(true);
        cookingScene.CookingStart(ingrediantSprite, success, itemId);

        RecipeListView.Refresh();
    }
}
