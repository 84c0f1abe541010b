/*
 * Loads a scene behind a loading screen. Calling the static LoadScene(string) stores the target
 * name and switches to "LoadingScene". When that scene's instance starts, its coroutine shows a
 * random unlocked monster's Spine "run" animation and a random tip. It then loads the stored scene
 * asynchronously with activation held back. The progress bar eases toward the load progress, and
 * the scene is activated only once the bar reaches exactly full.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using System.Text;
using Spine.Unity;

public class LoadingSceneManager : MonoBehaviour
{
    [SerializeField]
    Image progressBar;
    public TextMeshProUGUI tipNumberText;
    public TextMeshProUGUI tipText;
    public int tipsCount = 0;
    public SkeletonGraphic uiSpine;

    private string nextSceneName;
    /// <summary>
    /// Static so it keeps its value across the scene switch. "GameScene" is used when LoadingScene
    /// is entered without first calling LoadScene(string).
    /// </summary>
    public static string nextScene = "GameScene";

    void Start()
    {
        StartCoroutine(LoadScene());
    }

    /// <summary>
    /// Stores the target before switching, because the coroutine reads nextScene only after
    /// LoadingScene has started.
    /// </summary>
    public static void LoadScene(string sceneName)
    {
        nextScene = sceneName;
        SceneManager.LoadScene("LoadingScene");
    }
    IEnumerator LoadScene()
    {
        progressBar.fillAmount = 0f;
        AudioManager.Instance.StopAllBGM();

        // The Spine preview is shown only when the monster database instance exists; otherwise it
        // is hidden.
        if(GameDatabase<BlockMonsterData, BlockMonsterDataManager>.Instance != null)
        {
            uiSpine.gameObject.SetActive(true);
            var unlockedMonsters = GameDatabase<BlockMonsterData, BlockMonsterDataManager>.Instance.GetAllMonsterIDList(UsableFilter: true);

            // The int overload of Random.Range excludes the upper bound, so the index stays within
            // 0 to Count - 1.
            string spineId = unlockedMonsters[Random.Range(0, unlockedMonsters.Count)];
            
            var loadedSpineData = Resources.Load<Spine.Unity.SkeletonDataAsset>(spineId);

            if (loadedSpineData != null)
            {
                uiSpine.skeletonDataAsset = Resources.Load<Spine.Unity.SkeletonDataAsset>(spineId);
                uiSpine.Initialize(true);
            }
            else
            {
                // Falls back to the asset named "700" when no skeleton asset is found under the
                // chosen monster id.
                uiSpine.skeletonDataAsset = Resources.Load<Spine.Unity.SkeletonDataAsset>("700");
                uiSpine.Initialize(true);
            }

            uiSpine.AnimationState.SetAnimation(0, "run", true);
        }
        else
        {
            uiSpine.gameObject.SetActive(false);
        }

        // Any exception while looking up the tip hides both tip labels, and loading still
        // continues.
        try
        {
            // For example, with tipsCount 5 the index is 0 to 4. Index 3 looks up key
            // "TEXT_TIP_03", and the label shows "TIP 4".
            int tipIndex = Random.Range(0, tipsCount);
            StringBuilder sb = new StringBuilder();
            tipText.text = GameDatabase<TextData, TranslateTextDataManager>.Instance.GetNonParamText("TEXT_TIP_" + tipIndex.ToString("00"));
            sb.Append("TIP ");
            sb.Append((tipIndex + 1).ToString());
            tipNumberText.text = sb.ToString();
        }
        catch
        {
            tipNumberText.gameObject.SetActive(false);
            tipText.gameObject.SetActive(false);
        }

        // Waits one frame so the monster and tip are drawn before the async load starts.
        yield return null;

        AsyncOperation op = SceneManager.LoadSceneAsync(nextScene);
        // While activation is disallowed, Unity stops reporting progress at 0.9 and isDone stays
        // false, so the loop keeps running until activation is allowed.
        op.allowSceneActivation = false;

        float timer = 0.0f;
        while (!op.isDone)
        {
            yield return new WaitForEndOfFrame();

            // The timer is used as the Lerp factor, which is clamped to 1. The longer the bar
            // lags, the faster it closes the gap, and the timer resets each time the bar catches
            // up.
            timer += Time.deltaTime;

            if (op.progress >= 0.9f)
            {
                progressBar.fillAmount = Mathf.Lerp(progressBar.fillAmount, 1f, timer);
                // Once the timer reaches 1, Lerp returns exactly 1, so this equality check is
                // eventually met.
                if (progressBar.fillAmount == 1.0f)
                {
                    op.allowSceneActivation = true;
                }
            }
            else
            {
                progressBar.fillAmount = Mathf.Lerp(progressBar.fillAmount, op.progress, timer);
                if (progressBar.fillAmount >= op.progress)
                {
                    timer = 0f;
                }
            }
        }
    }
}
