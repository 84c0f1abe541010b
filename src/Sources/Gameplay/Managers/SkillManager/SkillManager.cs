/*
 * Loads skills at Awake and runs a chosen skill through the caster's animations until the Spine
 * "casting" event applies it. Enemy skills are the Skill components under EnemySkillsParent. Block
 * skill prefabs are indexed by skill_id. Item skills are instantiated from SkillData assets named
 * "IS_…". Puzzle skills are instantiated and bound to the two slots named in GameParameter. The
 * caller's end callback is kept in one field, onSkillProgressEnd, so starting another skill before
 * the first ends replaces it. OnSkillProgressEnd hides the effect panel and then invokes that
 * field.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillManager : Singleton<SkillManager> {
    public Skill SkillItemPrefab;

    public Transform SkillSlotsParent;
    private Slot[] SkillSlots;

    /// <summary>
    /// 스킬 시전이 끝날 때 실행 될 콜백
    /// </summary>
    private System.Action onSkillProgressEnd;

    /// <summary>
    /// 스킬 타입 리소스가 위치한 곳
    /// </summary>
    public string BlockSkillResPath = "BlockSkills/";
    public string PuzzleSkillResPath = "PuzzleSkills/";
    public string ItemSkillResPath = "ItemSkills/";

    public Transform EnemySkillsParent;
    public Transform BlockSkillsParent;
    public Transform PuzzleSkillParent;
    public Transform ItemSkilParent;
    public Skill[] PreLoadedSkills;

    // 블락스킬
    public Dictionary<int, BaseBlockSkill> BlockSkills = new Dictionary<int, BaseBlockSkill>();

    // 퍼즐스킬
    public PuzzleSkillItem puzzleSkillSlot1;
    public PuzzleSkillItem puzzleSkillSlot2;

    public int skillUseCount = 0;


    // 아이템스킬
    public Dictionary<int, Skill> ItemSkills = new Dictionary<int, Skill>();

    private void Awake() {
        //적 스킬 불러오기
        PreLoadedSkills = EnemySkillsParent.GetComponentsInChildren<Skill>();

        // 블락(플레이어 패시브) 스킬 불러오기
        var resources = Resources.LoadAll<GameObject>(BlockSkillResPath);
        foreach (var res in resources) {
            BaseBlockSkill blockSkillLogic = res.GetComponent<BaseBlockSkill>();
            if (blockSkillLogic != null) {
                // Prefabs without a BaseBlockSkill are ignored. Dictionary.Add throws if two
                // prefabs share a skill_id.
                BlockSkills.Add(blockSkillLogic.skill_id, blockSkillLogic);
            }
        }

        // 아이템 스킬 불러오기
        SkillData[] itemSkillData = Resources.LoadAll<SkillData>(ItemSkillResPath);
        foreach (var data in itemSkillData) {
            // Only assets whose names start with "IS_" become item skills. Each is a
            // SkillItemPrefab copy carrying that data, named after the asset and keyed by SkillID.
            if (data.name.StartsWith("IS_")) {
                var itemSkill = Instantiate(SkillItemPrefab);
                itemSkill.skillData = data;
                if (itemSkill != null) {
                    itemSkill.gameObject.name = data.name;
                    itemSkill.transform.SetParent(ItemSkilParent);
                    ItemSkills.Add(itemSkill.SkillID, itemSkill);
                }
            }
        }

        // Runs last in Awake, after block and item skills are loaded.
        SetGameParameterSkills();
    }

    public void SetGameParameterSkills() {
        //퍼즐 스킬 불러오기
        BasePuzzleSkill[] puzzle_skill_res = Resources.LoadAll<BasePuzzleSkill>(PuzzleSkillResPath);
        foreach (var res in puzzle_skill_res) {
            var p = Instantiate(res);
            p.transform.SetParent(PuzzleSkillParent);
            // Each puzzle skill is initialized at the level stored in the player data for its
            // SkillID.
            p.Initialize(GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.GetPuzzleSkillLevel(p.SkillID));
            // Every executed puzzle skill raises skillUseCount by one.
            p.OnSkillExecuted += OnPuzzleSkillExecuted;

            // A skill matching neither configured id is still instantiated and parented, but is
            // placed in no slot. If both ids are equal, only slot 1 receives it.
            if (p.SkillID == Singleton<GameParameter>.Instance.puzzleSkillId_1) {
                puzzleSkillSlot1.Initialize(p);
            }
            else {
                if (p.SkillID == Singleton<GameParameter>.Instance.puzzleSkillId_2) {
                    puzzleSkillSlot2.Initialize(p);
                }
            }
        }
    }

    private void OnPuzzleSkillExecuted(int skill_id) {
        skillUseCount++;
    }


    /// <summary>
    /// Instantiates the prefab only if the id is known and no instance with that id exists under
    /// BlockSkillsParent, so a repeated call does nothing. The monster's status Level is passed to
    /// OnCreate.
    /// </summary>
    public void InitializeBlockSkill(int skill_id, CharacterAbility monster) {
        if (BlockSkills.ContainsKey(skill_id)) {
            if (FindBlockSkill(skill_id) == false) {
                var skill = Instantiate(BlockSkills[skill_id]);
                skill.transform.SetParent(BlockSkillsParent, false);
                skill.InitializeSkill(monster);
                skill.OnCreate(monster.GetComponent<HXCharacterBehaviour>(), skill_id, monster.status.Level);
            }
        }
    }

    /// <summary>
    /// Checks the skill_id of each BaseBlockSkill child of BlockSkillsParent.
    /// </summary>
    private bool FindBlockSkill(int skill_id) {
        for (int i = 0; i < BlockSkillsParent.childCount; i++) {
            if (BlockSkillsParent.GetChild(i).GetComponent<BaseBlockSkill>().skill_id == skill_id) {
                return true;
            }
        }

        return false;
    }

    protected override void Start() {
        base.Start();
        // SkillSlots is filled here, so the slot-based methods and properties need Start to have
        // run.
        SkillSlots = SkillSlotsParent.GetComponentsInChildren<Slot>();
    }

    /// <summary>
    /// 유저가 선택한 스킬을 사용합니다.
    /// </summary>
    public void SkillProgressing(System.Action OnSkillEnd, SkillItem _item = null, int skill_level = 1) {
        onSkillProgressEnd = OnSkillEnd;

        if (_item != null) {
            SkillProgressing(OnSkillEnd, _item.GetSkill, skill_level);
        }
        else {
            foreach (var _slot in SkillSlots) {
                SkillItem item = _slot.slotItem as SkillItem;
                if (item != null && item.IsSelected) {
                    item.SelectItem(false);
                    StartCoroutine(startSkill(item.GetSkill, skill_level));
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Shows the skill name panel, then waits for the cast animation callback. When
    /// UseSkillAnimation is set, it then plays the skill animation and waits for it. Meanwhile a
    /// Spine event handler applies the skill when the "casting" event fires.
    /// </summary>
    private IEnumerator startSkill(Skill skill, int skill_level) {
        Debug.Log("스킬 애니메이션 시작");
      
        Singleton<GameUIManager>.Instance.ShowSkillEffectPanel(GameDatabase<SkillRawData,SkillRawDataManager>.Instance.GetObject(skill.SkillID.ToString()).SkillName);

        bool casting = true;
        skill.caster.SpellCastAnimation(() => {
            casting = false;
        });
        while (casting) {
            yield return null;
        }


        // This starts false when there is no skill animation, so the wait loop below ends at once.
        bool spellLaunching = skill.UseSkillAnimation;
        if (skill.UseSkillAnimation) {
            skill.caster.SkillAnimation(() => {
                spellLaunching = false;
            });
        }


        // The handler is declared before it is assigned so the lambda can remove itself. Removing
        // it means a repeated "casting" event applies the skill only once.
        Spine.AnimationState.TrackEntryEventDelegate onCastingEvent = null;
        onCastingEvent = (ent, eventData) => {
            if (eventData.Data.Name == "casting") {
                skill.caster.spineAnimation.AnimationState.Event -= onCastingEvent;
                // OnSkillProgressEnd is passed so that the skill's end hides the panel and runs
                // the stored callback.
                skill.ApplySkill(OnSkillProgressEnd, skill_level);
            }
        };
        skill.caster.spineAnimation.AnimationState.Event += onCastingEvent;

        while (spellLaunching) {
            yield return null;
        }

        Debug.Log("스킬 애니메이션 끝");
    }

    private void ApplySkill(SkillItem item) {

    }

    /// <summary>
    /// A null skill invokes the end callback at once, so callers are never left waiting.
    /// </summary>
    public void SkillProgressing(System.Action OnSkillEnd, Skill skill, int skill_level) {
        bool progress = false;
        onSkillProgressEnd = OnSkillEnd;

        if (skill != null) {
            StartCoroutine(startSkill(skill, skill_level));
            progress = true;
        }

        if (!progress) {
            OnSkillProgressEnd();
        }
    }

    /// <summary>
    /// 적 스킬 발동시 실행됩니다.
    /// </summary>
    public void SkillProgressing(System.Action OnSkillEnd, HXCharacterController caster, int skill_id, int skill_level) {
        print("스킬 ID = " + skill_id);
        Skill SkillFound = null;
        // There is no break, so if several preloaded skills share the id, the last one is used.
        for (int i = 0; i < PreLoadedSkills.Length; i++) {
            if (PreLoadedSkills[i].skillData.skillProperty.skillID == skill_id) {
                SkillFound = PreLoadedSkills[i];
            }
        }

        if (SkillFound != null) {
            // The caster is set on the shared preloaded instance before each run.
            SkillFound.caster = caster;
            SkillProgressing(OnSkillEnd, SkillFound, skill_level);
        }
        else {
            print("스킬을 찾을 수 없는데?");
            // The callback is stored so that OnSkillProgressEnd still reaches the caller when the
            // skill is missing.
            onSkillProgressEnd = OnSkillEnd;
            OnSkillProgressEnd();
        }
    }

    public void UseItemSkill(System.Action OnSkillEnd, HXCharacterController caster, int skill_id, int skill_level) {
        print("아이템 스킬 ID = " + skill_id);
        Skill SkillFound = null;
        if(ItemSkills.ContainsKey(skill_id)){
            SkillFound = ItemSkills[skill_id];
        }

        if (SkillFound != null) {
            SkillFound.caster = caster;
            SkillProgressing(OnSkillEnd, SkillFound, skill_level);
        }
        else {
            print("아이템 스킬을 찾을 수 없는데?");
            onSkillProgressEnd = OnSkillEnd;
            OnSkillProgressEnd();
        }
    }

    public bool IsPreloadedSkill(int skill_id) {
        for (int i = 0; i < PreLoadedSkills.Length; i++) {
            if (PreLoadedSkills[i].skillData.skillProperty.skillID == skill_id) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The ?. operator makes a null stored callback a no-op.
    /// </summary>
    private void OnSkillProgressEnd() {
        print("스킬 실행 끝!");
        Singleton<GameUIManager>.Instance.HideSkillEffectPanel();
        onSkillProgressEnd?.Invoke();
    }

    /// <summary>
    /// Advances each slot's skill item once per turn.
    /// </summary>
    public void OnTurnProgress() {
        foreach (var _slot in SkillSlots) {
            SkillItem item = _slot.slotItem as SkillItem;
            if (item != null) {
                item.Next();
            }
        }
    }

    public void EnableSkills(bool enable) {
        foreach (var _slot in SkillSlots) {
            SkillItem item = _slot.slotItem as SkillItem;
            if (item != null) {
                item.Enabled = enable;
            }
        }
    }

    /// <summary>
    /// True when any slot holds a selected skill item.
    /// </summary>
    public bool IsSkillWaiting {
        get {
            for (int i = 0; i < SkillSlots.Length; i++) {
                SkillItem item = SkillSlots[i].slotItem as SkillItem;
                if (item != null && item.IsSelected) {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Returns the first selected slot item, or null.
    /// </summary>
    public SkillItem CurrentSkillItem {
        get {
            for (int i = 0; i < SkillSlots.Length; i++) {
                SkillItem item = SkillSlots[i].slotItem as SkillItem;
                if (item != null && item.IsSelected) {
                    return item;
                }
            }
            return null;
        }
    }
}
