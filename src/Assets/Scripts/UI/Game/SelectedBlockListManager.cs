/*
 * Shows the player's deck as a fixed array of BlockUIItem slots, along with the skill icons the
 * deck grants. Deck entries come from the list singleton as monster IDs, and 0 means an empty
 * slot. InitializeDeck fills the slots once at Start, DeckUpdated redraws a single slot when the
 * singleton reports a change for a grade, and UpdateAll redraws every slot on re-enable. After
 * each of these, UpdateBuffList reconciles BlockSkillList with the deck by adding, keeping or
 * destroying icons. Focus is shared with BlockMonsterListView so that only one side holds a
 * selected item.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class SelectedBlockListManager : MonoBehaviour
{
    /// <summary>
    /// Holds the live icons under BuffListRoot, both race skill and block skill icons, matched by
    /// their skill data ID.
    /// </summary>
    public List<UI_BlockSkillIconListItem> BlockSkillList = new List<UI_BlockSkillIconListItem>();

    /// <summary>
    /// Slot i shows deck entry i, and DeckUpdated maps grade g to slot g - 1.
    /// </summary>
    public BlockUIItem[] PlayerMonsterDeck;

    public ISlotItem FocusedItem;
    public BlockMonsterListView listView;

    public Transform BuffListRoot;

    public UI_BlockSkillIconListItem BlockSkillIconPrefab;

    bool IsInited;

    /// <summary>
    /// This is only consulted after initialization, because Unity calls OnEnable before Start.
    /// </summary>
    public bool RefreshOnEnable = true;

    private void OnEnable()
    {
        if (IsInited && RefreshOnEnable)
        {
            UpdateAll();
        }
    }

    void Start()
    {
        // Starts from an empty root so that it holds only the icons added to BlockSkillList.
        if (BuffListRoot != null)
        {
            int length = BuffListRoot.childCount;
            for (int i = 0; i < length; ++i)
            {
                Destroy(BuffListRoot.GetChild(i).gameObject);
            }
        }

        InitializeDeck();

        Singleton<BlockMonsterListDM>.Instance.OnPlayerDeckUpdated += DeckUpdated;

    }

    private void OnDestroy()
    {
        if (Singleton<BlockMonsterListDM>.Instance != null)
            Singleton<BlockMonsterListDM>.Instance.OnPlayerDeckUpdated -= DeckUpdated;
    }

    private void DeckUpdated(int grade)
    {
        Debug.Log("Deck Updated!");

        List<int> deckElements = Singleton<BlockMonsterListDM>.Instance.GetPlayerMonsterDeck();

        // Grade is 1-based, so grade 1 redraws slot 0 from deck entry 0.
        PlayerMonsterDeck[grade - 1].Setup(GameDatabase<BlockMonsterData, BlockMonsterDataManager>.Instance.GetObject(deckElements[grade - 1].ToString()),
            Singleton<BlockMonsterListDM>.Instance.GetMonsterSD(deckElements[grade - 1]));

        // Finishing any running tween first stops repeated updates from stacking punches. Moving
        // the slot to the last sibling draws it above the other slots while it pulses.
        PlayerMonsterDeck[grade - 1].transform.DOComplete();
        PlayerMonsterDeck[grade - 1].transform.SetAsLastSibling();
        PlayerMonsterDeck[grade - 1].transform.DOPunchScale(new Vector3(0.5f, 0.5f), 0.35f, 6, 1);

        UpdateBuffList();
    }

    private void UpdateAll()
    {
        List<int> deckElements = Singleton<BlockMonsterListDM>.Instance.GetPlayerMonsterDeck();

        // This assumes the deck list has at least as many entries as there are slots.
        for (int i = 0; i < PlayerMonsterDeck.Length; ++i)
        {
            // An ID of 0 marks an empty deck position.
            if (deckElements[i] == 0)
            {
                PlayerMonsterDeck[i].Empty();
                continue;
            }

            PlayerMonsterDeck[i].Setup(GameDatabase<BlockMonsterData, BlockMonsterDataManager>.Instance.GetObject(deckElements[i].ToString()),
                Singleton<BlockMonsterListDM>.Instance.GetMonsterSD(deckElements[i]));

        }

        UpdateBuffList();
    }

    public void UpdateBuffList()
    {
        Debug.Log("Update Block's Skills");

        // Icons use this object's grandparent as their display parent, so the hierarchy needs two
        // levels above this object.
        Transform displayParent = transform.parent.parent;
        List<int> deckElements = Singleton<BlockMonsterListDM>.Instance.GetPlayerMonsterDeck();
        List<int> RaceSkillList = new List<int>();
        List<int> BlockSkillIDList = new List<int>();

        // 덱에 있는 몬스터들의 종족별 Id와 블럭별 Id를 List에 넣는다.
        for (int i = 0; i < deckElements.Count; ++i)
        {
            BlockMonsterData m = GameDatabase<BlockMonsterData, BlockMonsterDataManager>.Instance.GetObject(deckElements[i].ToString());

            // IDs with no matching data are skipped in every pass.
            if (m != null)
            {
                RaceSkillList.Add(m.raceSkillID);
                BlockSkillIDList.Add(m.blockSkillID);
            }
        }

        // Block Skill Update
        for (int i = 0; i < deckElements.Count; i++)
        {
            BlockMonsterData mon = GameDatabase<BlockMonsterData, BlockMonsterDataManager>.Instance.GetObject(deckElements[i].ToString());

            if (mon != null)
            {
                // A race skill activates when at least RaceSkillActivateCount deck monsters share
                // it. With a threshold of 3 and three monsters of race skill 5, the first monster
                // creates the icon at level 1 and the other two find it and skip.
                if (RaceSkillList.FindAll(x => x == mon.raceSkillID).Count >= Prefixes.RaceSkillActivateCount)
                {
                    if (BlockSkillList.Find(x => x.data.DataID == mon.raceSkillID.ToString()) != null)
                    {
                        continue;
                    }

                    UI_BlockSkillIconListItem item = Instantiate(BlockSkillIconPrefab);
                    item.SetData(GameDatabase<SkillRawData, SkillRawDataManager>.Instance.GetObject(mon.raceSkillID.ToString()), 1);
                    item.DisplayParent = displayParent;
                    item.transform.SetParent(BuffListRoot, false);

                    item.transform.DOPunchScale(Vector3.one, 0.2f, 10, 1);
                    BlockSkillList.Add(item);
                }

                else
                {
                    // Below the threshold, any existing icon for that race skill is removed.
                    UI_BlockSkillIconListItem item = BlockSkillList.Find(x => x.data.DataID == mon.raceSkillID.ToString());

                    if (item != null)
                    {
                        BlockSkillList.Remove(item);
                        Destroy(item.gameObject);
                    }
                }
            }
        }

        // The third pass drops every icon whose ID matches neither a block skill nor a race skill
        // of any current deck monster.
        for (int i = 0; i < BlockSkillList.Count; ++i)
        {
            var item = BlockSkillList[i];
            bool validSkill = false;
            // process remove skill
            for (int j = 0; j < deckElements.Count; ++j)
            {
                BlockMonsterData mon = GameDatabase<BlockMonsterData, BlockMonsterDataManager>.Instance.GetObject(deckElements[j].ToString());

                if (mon == null)
                {
                    continue;
                }

                // block skill check
                if (mon.blockSkillID.ToString().Equals(item.data.DataID))
                {
                    validSkill = true;
                    // Kept block skill icons are initialized here, before the last pass adds
                    // factor values to them again.
                    item.InitializeData();
                    break;
                }

                // race skill check
                // 이미 스킬이 추가 된 이후이므로 생성 과정에선 흐름도 문제도 없으나, 조건 판정에 대한 타이밍 이슈를 의식할 수 있다.
                if (mon.raceSkillID.ToString().Equals(item.data.DataID))
                {
                    validSkill = true;
                    break;
                }
            }

            if (!validSkill)
            {
                BlockSkillList.Remove(item);
                Destroy(item.gameObject);
                // Stepping back one keeps the loop on the element that shifted into the removed
                // position.
                --i;
            }
                
        }

        // Skill Factor에 따른 버프, 시간 버프 처리 
        for (int i = 0; i < deckElements.Count; i++)
        {
            BlockMonsterData mon = GameDatabase<BlockMonsterData, BlockMonsterDataManager>.Instance.GetObject(deckElements[i].ToString());

            if (mon == null)
            {
                continue;
            }

            // Monsters that share a block skill share one icon. The first creates it and later
            // ones add their level's factor, so skill 12 at levels 2 and 4 yields one icon holding
            // both factors.
            UI_BlockSkillIconListItem item = BlockSkillList.Find(x => x.data.DataID == mon.blockSkillID.ToString());
            if (item == null)
            {
                UI_BlockSkillIconListItem newItem = Instantiate(BlockSkillIconPrefab);
                newItem.ShowSkillFactorSum(true);
                newItem.AddSkillFactorValue(GameDatabase<BlockSkillFactorData, BlockSkillFactorTable>.Instance.GetFactorData(mon.blockSkillID, Singleton<BlockMonsterListDM>.Instance.GetMonsterSD(deckElements[i]).level));
                newItem.SetData(GameDatabase<SkillRawData, SkillRawDataManager>.Instance.GetObject(mon.blockSkillID.ToString())
                    , Singleton<BlockMonsterListDM>.Instance.GetMonsterSD(deckElements[i]).level);
                newItem.DisplayParent = displayParent;
                newItem.transform.SetParent(BuffListRoot, false);
                // The short delay staggers these punches after those of the race skill icons.
                newItem.transform.DOPunchScale(Vector3.one, 0.2f, 10, 1).SetDelay(0.1f);
                BlockSkillList.Add(newItem);
            }
            else
            {
                item.AddSkillFactorValue(GameDatabase<BlockSkillFactorData, BlockSkillFactorTable>.Instance.GetFactorData(mon.blockSkillID, Singleton<BlockMonsterListDM>.Instance.GetMonsterSD(deckElements[i]).level));
            }
        }
    }

    public void InitializeDeck()
    {
        List<int> deckElements = Singleton<BlockMonsterListDM>.Instance.GetPlayerMonsterDeck();

        for (int i = 0; i < PlayerMonsterDeck.Length; ++i)
        {
            PlayerMonsterDeck[i].Deselect();

            // Each call adds another handler to every slot; Start calls this method once.
            PlayerMonsterDeck[i].OnItemSelected += OnItemSelected;

            if (deckElements[i] == 0)
            {
                PlayerMonsterDeck[i].Empty();
            }

            else
            {
                PlayerMonsterDeck[i].Setup(GameDatabase<BlockMonsterData, BlockMonsterDataManager>.Instance.GetObject(deckElements[i].ToString()),
                Singleton<BlockMonsterListDM>.Instance.GetMonsterSD(deckElements[i]));
            }
        }

        UpdateBuffList();
        // Set last so that OnEnable only redraws through UpdateAll once the slots have been
        // filled.
        IsInited = true;
    }
    protected void OnItemSelected(ISlotItem item)
    {
        // Focus tracking runs only when listView is assigned; without it, selecting a slot here
        // changes nothing.
        if (listView != null)
        {
            listView.DeselectFocusedItem();

            if (FocusedItem != null && FocusedItem != item)
            {
                FocusedItem.Deselect();
                FocusedItem = item;
                FocusedItem.Select();
            }

            else if (FocusedItem == null)
            {
                FocusedItem = item;
                FocusedItem.Select();
            }
        }
    }

    /// <summary>
    /// BlockMonsterListView calls this when one of its items is chosen.
    /// </summary>
    public void DeselectFocusedItem()
    {
        if (FocusedItem != null)
        {
            FocusedItem.Deselect();
            FocusedItem = null;
        }
    }

    public void Refresh()
    {

    }
}
