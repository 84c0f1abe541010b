/*
 * Plays the treasure-box opening scene and then lists the items received. StartEvent turns on the
 * world objects, picks the closed and opened box sprites from the box's image name and starts a
 * timed coroutine. In order, the box drops, the camera shakes, the box opens, the screen dims, the
 * result panel grows, pooled items appear one by one and the close button appears last. Adding the
 * panel hides the main UI and menu bar, and closing shows them again once Start has run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UI_BoxOpenEventPanel : MonoBehaviour
{
    UI_CanvasCameraPair pair;

    public GameObject itemPrefab;
    public Transform ListParent;

    public GameObject ResultPanel;
    public Button CloseButton;

    public GameObject WorldObjectRoot;
    public Image Dim;
    public SpriteRenderer boxRenderer;
    public Animator BoxAnimator;
    public Sprite BoxCloseSprite;
    public Sprite BoxOpenedSprite;
    public ParticleSystem Charge;
    public ParticleSystem BeamUp;
    public ParticleSystem GlitterImpact;
    public Camera thisPairCamera;
    public AudioSource ChestOpenSFX;
    public AudioSource ChestOpenEvent;
    public AudioSource DrumRoll;

    private void Awake()
    {
        WorldObjectRoot.SetActive(false);
        pair = GetComponent<UI_CanvasCameraPair>();
        pair.OnAdded += OnAdded;
        pair.OnCloseEvent += OnClose;
    }

    /// <summary>
    /// Set in Start, so a close event before the first Start does not show the main UI again.
    /// </summary>
    bool Inited = false;
    private void Start()
    {
        Inited = true;
    }

    private void OnAdded()
    {
        Singleton<UIController>.Instance.HideMainUI();
        Singleton<UIController>.Instance.HideMenuBar();
    }

    private void OnClose()
    {
        if(Inited)
        {
            Singleton<UIController>.Instance.ShowMainUI();
            Singleton<UIController>.Instance.ShowMenuBar();
        }
    }

    public void Clear()
    {
        int count = ListParent.childCount;
        // The count is taken before the loop and child 0 is taken each pass, so it runs once per
        // child present at entry.
        for (int i = 0; i < count; i++)
        {
            ObjectPool.current.PoolObject(ListParent.GetChild(0).gameObject);
        }
    }

    public void StartEvent(List<InventoryItemData> itemList, TreasureBoxRawData rawData)
    {
        WorldObjectRoot.SetActive(true);

        

        BoxCloseSprite = Singleton<SpriteData>.Instance.GetData(rawData.ToBaseItem().ItemImageName);
        // The opened sprite uses the same image name plus "_Open", e.g. "Box_Gold" and
        // "Box_Gold_Open".
        BoxOpenedSprite = Singleton<SpriteData>.Instance.GetData(rawData.ToBaseItem().ItemImageName + "_Open");

        StartCoroutine(ieStartEvent(itemList));
    }

    private IEnumerator ieStartEvent(List<InventoryItemData> itemList)
    {
        

        // Reset for reuse: dim fully transparent, close button hidden, and result panel at zero
        // scale so the later DOScale grows it from nothing.
        Dim.DOFade(0f, 0f);
        CloseButton.gameObject.SetActive(false);
        ResultPanel.transform.localScale = Vector3.zero;

        BoxAnimator.enabled = false;
        boxRenderer.sprite = BoxCloseSprite;
        yield return null; //Half Frame 늦게 재생되는 버그 해결


        BoxAnimator.enabled = true;
        // Rebind returns the animator to its default state so "Drop" starts from the beginning on
        // every run.
        BoxAnimator.Rebind();
        BoxAnimator.Play("Drop");
        yield return new WaitForSeconds(2f);
        BoxAnimator.enabled = false;
        thisPairCamera.transform.DOShakePosition(1.5f, new Vector3(0.3f, 0.3f), 15, 90, false, true);
        Charge.Play();
        // Items from the previous run are pooled only here, before the new ones are added.
        Clear();
        yield return new WaitForSeconds(0.25f);
        DrumRoll.Play();
        yield return new WaitForSeconds(1.25f);
        ChestOpenSFX.Play();
        yield return new WaitForSeconds(0.1f);
        boxRenderer.sprite = BoxOpenedSprite;
        thisPairCamera.transform.DOShakePosition(0.2f, new Vector3(0.75f, 0.75f), 20, 90, false, true);
        BeamUp.Play();
        yield return new WaitForSeconds(0.75f);
        ChestOpenEvent.Play();
        GlitterImpact.Play();
        Dim.DOFade(.75f, .25f);

        ResultPanel.transform.DOScale(1f, .2f);
        yield return new WaitForSeconds(.5f);
        // Items come 0.3 s apart, so the close button shows 5.05 s plus 0.3 s per item after the
        // drop starts, e.g. 6.25 s for four items.
        for(int i = 0; i < itemList.Count;i++)
        {
            var obj = ObjectPool.current.GetObject(itemPrefab);
            var item = obj.GetComponent<UI_ItemInfoItem>();
            obj.transform.SetParent(ListParent, false);
            // The scale reset and DOComplete make a reused pooled object start at normal size,
            // with no leftover tween, before its shake.
            obj.transform.localScale = Vector3.one;

            obj.SetActive(true);
            item.SetItemData(itemList[i]);
            item.DisplayParent = ResultPanel.transform;

            obj.transform.DOComplete();
            obj.transform.DOShakeScale(1f,0.2f,10,90,true);
            Singleton<AudioManager>.Instance.PlaySFX(SFX.BOX_ITEM_APPEAR, 1f);
            yield return new WaitForSeconds(0.3f);
        }
        yield return new WaitForSeconds(.2f);
        CloseButton.gameObject.SetActive(true);
        CloseButton.transform.DOComplete();
        // From() tweens from scale 0 up to the current scale.
        CloseButton.transform.DOScale(0f,0.25f).From();
    }
}
