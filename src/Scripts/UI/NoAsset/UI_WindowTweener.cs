/*
 * Animates a UI window as it opens and sends its close request to the shared UI controller. Awake
 * subscribes to the sibling UI_CanvasCameraPair, so each time the pair raises OnAdded, the dim
 * image fades in and the dialog slides in from an edge or scales up, both after a 0.2 second
 * delay. The Initialized flag, set in Start, gates the open and close sounds. Close snaps running
 * tweens to their end before the controller closes the window.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(UI_CanvasCameraPair))]
public class UI_WindowTweener : MonoBehaviour
{
    private UI_CanvasCameraPair pair;
    public Image DimImage;
    public float DimAlphaValue = 0.5f;
    public float OnAddedTweenDuration = 0.5f;
    public Ease OnAddedEaseType = Ease.InOutBack;
    public GameObject DialogObject;
    public UIWIndowTweenType TweenType;
    public float startScale;
    public UIWindowTweenDirection AppearFromDir;
    public bool UseDialogMargin = false;
    public float DialogTopMargin = -192;
    public TweenCallback OnAppearComplete;

    [Header("Event Sound Setting")]
    public SFX WindowOpenSFX = SFX.UI_OPEN;
    public SFX WindowCloseSFX = SFX.UI_CLOSE;                                                                                                            


    bool Initialized = false;
    void Awake()
    {
        pair = GetComponent<UI_CanvasCameraPair>();
        pair.OnAdded += OnUIAdded;
        pair.OnCloseEvent += OnCloseEvent;

        if(DialogObject != null)
            if(UseDialogMargin)
            {
                // Only the top offset changes and x is kept, so a DialogTopMargin of -192 puts the
                // dialog's top edge 192 units below its parent's top.
                DialogObject.GetComponent<RectTransform>().offsetMax = new Vector2(DialogObject.GetComponent<RectTransform>().offsetMax.x, DialogTopMargin);
            }

    }

    void Start()
    {
        // Open and close sounds play only once this is true.
        Initialized = true;
    }

    public void Close(bool Immediately = false)
    {
        // Windows the pair marks as IsCannotBack ignore Close completely, with no sound and no
        // tween completion.
        if(pair.IsCannotBack)
			return;

        // DOComplete jumps any running appear tweens to their final state, so the window closes
        // from its fully shown layout.
        if(DialogObject != null)
            DialogObject.transform.DOComplete();
        if(DimImage != null)
            DimImage.DOComplete();
        if(Initialized)
        {
            Singleton<AudioManager>.Instance.PlaySFX(WindowCloseSFX);
        }
        Singleton<UIController>.Instance.CloseUI();
    }

    void OnCloseEvent()
    {

    }

    void OnUIAdded()
    {
        if(DimImage != null)
        {
             DimImage.DOComplete();
            // Alpha is reset to 0 first, so the fade always starts from transparent, even when the
            // window reopens while still dimmed.
            DimImage.color = new Color(DimImage.color.r, DimImage.color.g, DimImage.color.b, 0);
            DimImage.DOFade(DimAlphaValue, .5f).SetDelay(0.2f);
        }
        
        if(DialogObject != null)
        {
            DialogObject.transform.DOComplete();
            if(TweenType == UIWIndowTweenType.MOVE_FROM)
            {
                // The distance comes from the dim image's rect if one is set, otherwise from the
                // dialog's parent.
                RectTransform area = (DimImage != null ? DimImage.transform : DialogObject.transform.parent) as RectTransform;
                switch(AppearFromDir)
                {
                    case UIWindowTweenDirection.Top:
                        // From(true) treats the value as a relative offset, so the dialog starts
                        // displaced and slides back to its current local position.
                        DialogObject.transform.DOLocalMoveY(area.rect.height, OnAddedTweenDuration).From(true).SetEase(OnAddedEaseType).OnStart(() => {if(Initialized) Singleton<AudioManager>.Instance.PlaySFX(WindowOpenSFX); }).OnComplete(OnAppearComplete).SetDelay(0.2f);
                        break;
                    case UIWindowTweenDirection.Bottom:
                        DialogObject.transform.DOLocalMoveY(-area.rect.height, OnAddedTweenDuration).From(true).SetEase(OnAddedEaseType).OnStart(() => {if(Initialized) Singleton<AudioManager>.Instance.PlaySFX(WindowOpenSFX); }).OnComplete(OnAppearComplete).SetDelay(0.2f);
                        break;
                    case UIWindowTweenDirection.Left:
                        // Horizontal moves use 1.5 times the width. For a width of 800, the dialog
                        // starts 1200 units to the left.
                        DialogObject.transform.DOLocalMoveX(-area.rect.width * 1.5f, OnAddedTweenDuration).From(true).SetEase(OnAddedEaseType).OnStart(() => {if(Initialized) Singleton<AudioManager>.Instance.PlaySFX(WindowOpenSFX); }).OnComplete(OnAppearComplete).SetDelay(0.2f);
                        break;
                    case UIWindowTweenDirection.Right:
                        DialogObject.transform.DOLocalMoveX(area.rect.width * 1.5f, OnAddedTweenDuration).From(true).SetEase(OnAddedEaseType).OnStart(() => {if(Initialized) Singleton<AudioManager>.Instance.PlaySFX(WindowOpenSFX); }).OnComplete(OnAppearComplete).SetDelay(0.2f);
                        break;
                    default : break;
                }
            }
            else if(TweenType == UIWIndowTweenType.SCALE_FROM)
            {
                // From() without the relative flag starts the dialog at startScale on every axis
                // and grows it back to its current scale.
                DialogObject.transform.DOScale(startScale, OnAddedTweenDuration).From().SetEase(OnAddedEaseType).OnStart(() => {if(Initialized) Singleton<AudioManager>.Instance.PlaySFX(WindowOpenSFX); }).OnComplete(OnAppearComplete).SetDelay(0.2f);
            }
            else
            {
                // Other tween types skip animation but still fire OnAppearComplete at once, as
                // windows without a dialog do below.
                OnAppearComplete?.Invoke();
            }
        }
        else
        {
            OnAppearComplete?.Invoke();
        }
    }
}
