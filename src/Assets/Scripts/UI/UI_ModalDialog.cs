/*
 * Singleton modal dialog with yes/no or close-only buttons, configured through chained setters. A
 * caller runs SetupDialog, optionally SetContentsImage, OnPositiveClick and OnNegativeClick, and
 * then ShowDialog. ShowDialog lays out the buttons by type and pushes the canvas pair onto the
 * UIController found in Start. A button press disables both buttons and waits 0.2 s via Invoke. It
 * then closes the dialog, clears both callbacks and runs the matching one.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;
using TMPro;

public class UI_ModalDialog : Singleton<UI_ModalDialog>
{
    public UIController uiController;
    public UI_CanvasCameraPair canCamPair;

    public ModalDialogType type;
    public GameObject ContentsImageRoot;
    public Image ContentsImage;

    public TextMeshProUGUI TitleText;
    public TextMeshProUGUI ContentText;

    public TextMeshProUGUI OKText;
    public TextMeshProUGUI NoText;

    public Button OKButton;
    public Button CancelButton;

    /// <summary>
    /// Captured in Awake so the YES_NO layout can restore the buttons after CLOSE_ONLY has moved
    /// the cancel button.
    /// </summary>
    Vector3 okBtnInitPosition;
    Vector3 cancelBtnInitPosition;

    /// <summary>
    /// Each holds at most one callback, because the setters assign rather than add.
    /// </summary>
    event Action OnPositive;
    event Action OnNegative;

    public enum ModalDialogType
    {
        YES_NO,
        CLOSE_ONLY
    }

    void Awake()
    {
        if (OKButton != null)
        {
            okBtnInitPosition = OKButton.transform.localPosition;

        }

        if (CancelButton != null)
        {
            cancelBtnInitPosition = CancelButton.transform.localPosition;
        }

    }

    // Start is called before the first frame update
    protected override void Start()
    {
        base.Start();

        ContentsImageRoot.SetActive(false);
        // Replaces any inspector-assigned controller with the first UIController found in the
        // scene.
        uiController = GameObject.FindObjectOfType<UIController>();
    }

    public bool UseContentsImage = false;

    public UI_ModalDialog SetContentsImage(bool _use, Sprite sprite = null)
    {
        ContentsImageRoot.SetActive(_use);

        ContentsImage.sprite = sprite;

        return this;
    }

    /// <summary>
    /// Re-enables both buttons that a previous click disabled. An empty yes or no label falls back
    /// to a default text. Returns this for chaining.
    /// </summary>
    public UI_ModalDialog SetupDialog(string title, string content, ModalDialogType _type = ModalDialogType.YES_NO, string yes = "", string no = "", TextAlignmentOptions alignment = TextAlignmentOptions.Center)
    {
        OKButton.interactable = true;
        CancelButton.interactable = true;

        TitleText.text = title;
        ContentText.text = content;
        ContentText.alignment = alignment;
        type = _type;

        // Only an exact empty string triggers the default. Null does not equal string.Empty, so
        // passing null sets the label text to null.
        if (yes == string.Empty)
            OKText.text = "네";
        else
            OKText.text = yes;

        if (no == string.Empty)
            NoText.text = "아니오";
        else
            NoText.text = no;


        return this;
    }



    public void ShowDialog()
    {
        if (type == ModalDialogType.YES_NO)
        {
            OKButton.transform.localPosition = okBtnInitPosition;
            CancelButton.transform.localPosition = cancelBtnInitPosition;

            OKButton.gameObject.SetActive(true);
            CancelButton.gameObject.SetActive(true);
        }
        else if (type == ModalDialogType.CLOSE_ONLY)
        {
            // Centres the cancel button horizontally while keeping its y and z; the OK button is
            // hidden.
            CancelButton.transform.localPosition = new Vector3(0, CancelButton.transform.localPosition.y, CancelButton.transform.localPosition.z);
            OKButton.gameObject.SetActive(false);
            CancelButton.gameObject.SetActive(true);
        }

        uiController.AddUI(canCamPair);
    }

    public UI_ModalDialog OnPositiveClick(Action PositiveCallback)
    {
        OnPositive = PositiveCallback;

        return this;
    }

    public UI_ModalDialog OnNegativeClick(Action NegativeCallback)
    {
        OnNegative = NegativeCallback;

        return this;
    }

    public void OnYesClick()
    {
        OKButton.interactable = false;
        CancelButton.interactable = false;
        // Both buttons are disabled first, so neither can schedule a second event during the 0.2 s
        // delay.
        Invoke("YesEvent", 0.2f);
    }

    void YesEvent()
    {
        CloseDialog();

        // The callback is copied and both fields are cleared before the call, so a callback that
        // sets up and shows a new dialog keeps its newly assigned callbacks.
        Action positive = OnPositive;
        OnPositive = null;
        OnNegative = null;

        if (positive != null)
            positive();
    }

    public void OnNoClick()
    {
        OKButton.interactable = false;
        CancelButton.interactable = false;
        Invoke("NoClickEvent", 0.2f);
    }

    void NoClickEvent()
    {
        CloseDialog();

        Action negative = OnNegative;
        OnPositive = null;
        OnNegative = null;

        if (negative != null)
            negative();
    }

    public void CloseDialog()
    {
        uiController.CloseUI();

        // Hides the contents image and drops its sprite, so the next dialog shows none unless
        // SetContentsImage is called again.
        SetContentsImage(false, null);

    }
}
