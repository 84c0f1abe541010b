/*
 * One weapon socket slot. It holds the block level it accepts (TargetBlockLevel) and the chosen
 * block id. SetTargetBlockLevel shows the level's background sprite. SetBlock shows the monster
 * portrait and a socket ability text whose value depends on the monster's level. Clicking an
 * unlocked socket opens UI_BlockMonsterChooser filtered to the target level. After a 0.2 s delay,
 * the chosen id goes through SetBlock, a punch animation and a sound, and OnSocketBlockChanged
 * then reports the socket and id to its owner. The lock panel's active state gates clicks.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using System.Collections;
using DG.Tweening;

public class UI_WeaponSocket : MonoBehaviour
{
    public int UnlockLevel = 0;
    public Image MonsterBlockBGImage;
    public Image MonsterImage;
    public TextMeshProUGUI BlockLevelText;
    public TextMeshProUGUI BlockAbilityDescText;

    public GameObject LockPanel;
    public TextMeshProUGUI UnlockLevelText;

    /// <summary>
    /// -1 until set. Level 0 hides the background, and block id 0 marks an empty slot.
    /// </summary>
    private int TargetBlockLevel = -1;
    private int BlockId = -1;


    public Action<UI_WeaponSocket, int> OnSocketBlockChanged;
    void Start()
    {
        // The label reads "LV " followed by the level, for example "LV 5".
        UnlockLevelText.text = "LV " + UnlockLevel;
    }

    public void SetTargetBlockLevel(int level)
    {
        MonsterBlockBGImage.color = Color.white;
        TargetBlockLevel = level;

        if (level == 0)
        {
            MonsterBlockBGImage.gameObject.SetActive(false);
        }
        else
        {
            MonsterBlockBGImage.gameObject.SetActive(true);

            MonsterBlockBGImage.sprite = Singleton<SpriteData>.Instance.GetBlockSprite(level);
        }
    }

    public int GetTargetBlockLevel()
    {
        return TargetBlockLevel;
    }

    public int GetBlockId()
    {
        return BlockId;
    }

    public void SetBlock(int block_id)
    {
        BlockId = block_id;

        // Block id 0 clears the slot, hiding the portrait and emptying the description.
        if (block_id == 0)
        {
            MonsterImage.gameObject.SetActive(false);
            BlockAbilityDescText.text = string.Empty;
        }
        else
        {
            MonsterImage.gameObject.SetActive(true);

            var sprite = Singleton<SpriteData>.Instance.GetData(GameDatabase<BlockMonsterData, BlockMonsterDataManager>.Instance.GetObject(block_id.ToString()).portraitImageName);
            MonsterImage.sprite = sprite;

            var monster_sd = Singleton<BlockMonsterListDM>.Instance.GetMonsterSD(BlockId);

            var block_socket_data = GameDatabase<BlockMonsterSocketData, BlockMonsterSocketDataTable>.Instance.GetObject(GameDatabase<BlockMonsterData, BlockMonsterDataManager>.Instance.GetObject(block_id.ToString()).socketAbilityID);

            // ValueList is indexed by the monster's level minus one, so a level 1 monster uses
            // ValueList[0]. That value fills the description text's single parameter.
            BlockAbilityDescText.text = GameDatabase<TextData, TranslateTextDataManager>.Instance.GetText(block_socket_data.SocketDescTextId, new string[] { block_socket_data.ValueList[monster_sd.level - 1].ToString() });
        }
        
    }

    public void Unlock()
    {
        LockPanel.SetActive(false);
    }
    public void Lock()
    {
        MonsterBlockBGImage.gameObject.SetActive(false);
        MonsterImage.gameObject.SetActive(false);
        LockPanel.SetActive(true);
    }


    public void OnSocketClick()
    {
        // The lock panel's active state doubles as the lock flag, so a locked socket ignores
        // clicks.
        if (LockPanel.activeSelf) return;

        UI_BlockMonsterChooser.Instance.SetViewType(UI_BlockMonsterChooser.ViewType.CERTAIN_BLOCK_WITH_SOCKET_INFO).SetFilter(TargetBlockLevel, true);
        UI_BlockMonsterChooser.Instance.Show(OnBlockChoose);
    }

    void OnBlockChoose(string id)
    {
        StartCoroutine(ieBlockChooseEvent(id));
    }

    IEnumerator ieBlockChooseEvent(string id)
    {
        // Applies the choice 0.2 s after the chooser calls back.
        yield return new WaitForSeconds(0.2f);

        // The chooser's id must be a numeric string, because int.Parse throws otherwise.
        SetBlock(int.Parse(id));
        // DOComplete finishes any running punch, so repeated choices start from rest scale instead
        // of stacking.
        this.MonsterBlockBGImage.transform.DOComplete();
        this.MonsterBlockBGImage.transform.DOPunchScale(new Vector3(0.5f, 0.5f), 0.2f, 10, 1f);

        Singleton<AudioManager>.Instance.PlaySFX(SFX.PUT_BLOCK);

        // Fires after SetBlock, so listeners already see the new id through GetBlockId.
        if (OnSocketBlockChanged != null)
        {
            OnSocketBlockChanged(this, int.Parse(id));
        }
    }
}
