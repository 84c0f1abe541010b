/*
 * Singleton picker that lets the player choose one block monster from one of two list views and
 * reports the pick through callbacks. Callers must call SetViewType before Show, since Show loads
 * whichever list SetViewType made current. Both lists report clicks to OnBlockSelected, which
 * keeps the chosen id only for enabled monsters and gates the Choose button. Choose then invokes
 * the stored callback and closes, while Cancel invokes its optional callback and closes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UI_BlockMonsterChooser : Singleton<UI_BlockMonsterChooser>
{
    public enum ViewType
    {
        SHOW_ALL_BY_GROUP,
        CERTAIN_BLOCK_WITH_SOCKET_INFO
    };

    public UI_CanvasCameraPair pair;
    public ViewType viewType;

    public GameObject[] ListViewParents;
    public BlockMonsterListView ShowAllList;
    public BlockMonsterListView SocketInfoList;

    public Button ChooseButton;
    public Button CancelButton;

    string choosenId = string.Empty;
    Action<string> onChoose;
    Action onCancel;

    BlockMonsterListView currentListView;

    private void Awake()
    {
        pair = GetComponent<UI_CanvasCameraPair>();

        // Both views feed the same handler, so a selection behaves the same whichever list is
        // visible.
        ShowAllList.OnBlockSelected += OnBlockSelected;
        SocketInfoList.OnBlockSelected += OnBlockSelected;
    }

    public BlockMonsterListView SetViewType(ViewType _type)
    {
        viewType = _type;

        switch (viewType)
        {
            case ViewType.SHOW_ALL_BY_GROUP:
                currentListView = ShowAllList;
                ListViewParents[0].SetActive(true);
                ListViewParents[1].SetActive(false);
                break;
            case ViewType.CERTAIN_BLOCK_WITH_SOCKET_INFO:
                currentListView = SocketInfoList;
                ListViewParents[0].SetActive(false);
                ListViewParents[1].SetActive(true);
                break;
        }

        return currentListView;
    }

    void OnBlockSelected(string monsterId)
    {
        AudioManager.Instance.PlaySFX(SFX.SELECT);

        // int.Parse throws on a non-numeric id; a disabled monster clears any earlier pick so
        // Choose cannot submit it.
        if (BlockMonsterListDM.Instance.GetMonsterSD(int.Parse(monsterId)).IsEnable())
        {
            choosenId = monsterId;
            ChooseButton.interactable = true;
        }
        else
        {
            choosenId = string.Empty;
            ChooseButton.interactable = false;
        }
    }

    public void Show(Action<string> _OnChoose, Action _OnCancel = null)
    {
        // Resets the pick each time the dialog opens, so an id from a previous opening is never
        // submitted.
        choosenId = string.Empty;
        onChoose = _OnChoose;
        onCancel = _OnCancel;

        ChooseButton.interactable = false;

        currentListView.LoadList();
        UIController.Instance.AddUI(pair);
    }

    public void Close()
    {
        UIController.Instance.CloseUI();
    }

    public void OnChooseButtonClick()
    {
        if (choosenId != string.Empty)
        {
            if (onChoose != null)
                onChoose(choosenId);

            UIController.Instance.CloseUI();
        }
    }

    public void OnCancelButtonClick()
    {
        if (onCancel != null)
            onCancel();

        UIController.Instance.CloseUI();
    }
}
