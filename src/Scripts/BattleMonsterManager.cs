/*
 * Builds and pools the battle units for the player's block monster deck and answers lookups for
 * idle units. Initialize must run first: it fills the per-grade arcana power table that
 * InstantiateCharacter reads through GetMonsterBaseAtk, creates one inactive unit per deck entry
 * (or adopts the test pool's children), then sets up race and block skills by deck index. A unit
 * counts as free while its GameObject is inactive; GetObject and GetMonsterByGrade hand out the
 * first inactive match, and PoolObject returns a unit by reparenting and deactivating it. Block
 * sprites are loaded lazily on the first GetMonsterImage call.
 */
using BackEnd.Tcp;
using DamageNumbersPro;
using Spine;
using Spine.Unity;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Com.LuisPedroFonseca.ProCamera2D;

public class BattleMonsterManager : Singleton<BattleMonsterManager>
{
    /// <summary>
    /// Parent that instantiated units go under and that PoolObject reparents returned units to;
    /// Initialize replaces it with TestMonsterPool when UseTestMonsterPool is set.
    /// </summary>
    public Transform BattleMonsterPoolParent;
    public Transform TestMonsterPool;
    /// <summary>
    /// When true, Initialize adopts the existing children of TestMonsterPool instead of
    /// instantiating one unit per deck entry, and their child order then stands in for deck order
    /// in the skill setup.
    /// </summary>
    public bool UseTestMonsterPool;

    public List<int> playerMonsterDeck;
    /// <summary>
    /// Every unit created or adopted by Initialize; an inactive GameObject marks a unit as free to
    /// hand out.
    /// </summary>
    private List<HXCharacterBehaviour> battleMonsters = new List<HXCharacterBehaviour>();
    /// <summary>
    /// Seven entries at index grade − 1, each the player's level arcana power plus the socket bonus
    /// for that grade.
    /// </summary>
    public List<int> BaseArcanaPowerListByGrade = new List<int>();
    public List<Sprite> battleMonsterBlockSprites = new List<Sprite>();
    
    public GameObject meleeAttackCharacterPrefab;
    public GameObject rangeAttackCharacterPrefab;

    /// <summary>
    /// Lets GetMonsterImage build the sprite list once, on first use.
    /// </summary>
    private bool BlockSpriteInited = false;
    public bool CanGrow = true;

    /// <summary>
    /// Tries the portrait image named in the monster data, then the sprite named "MI_" plus the ID;
    /// an entry with neither is logged and left out, so later sprites move up one index.
    /// </summary>
    public void InitBlockMonsterSprites()
    {
        playerMonsterDeck = Singleton<BlockMonsterListDM>.Instance.GetPlayerMonsterDeck();

        battleMonsterBlockSprites.Clear();

        for (int i = 0; i < playerMonsterDeck.Count; i++)
        {
            Sprite sp = Singleton<SpriteData>.Instance.GetData(GameDatabase<BlockMonsterData, BlockMonsterDataManager>.Instance.GetObject(playerMonsterDeck[i].ToString()).portraitImageName);
            if (sp != null)
            {
                battleMonsterBlockSprites.Add(sp);
                Debug.Log("ID " + playerMonsterDeck[i] + "블록 이미지 추가됨");
            }
            else
            {
                sp = Singleton<SpriteData>.Instance.GetData("MI_" + playerMonsterDeck[i]);
                if (sp != null)
                {
                    battleMonsterBlockSprites.Add(sp);
                    Debug.Log("ID " + playerMonsterDeck[i] + "블록 이미지가 없어서 원본이미지 사용");
                }
                else
                {
                    Debug.LogWarning("ID " + playerMonsterDeck[i] + "의 블록 이미지를 불러올 수 없습니다.");
                }
            }
        }
        BlockSpriteInited = true;
    }

    /// <summary>
    /// Indexes grade − 1, so grade 1 reads the first sprite added; a grade past the list's count
    /// throws.
    /// </summary>
    public Sprite GetMonsterImage(int grade)
    {
        if (!BlockSpriteInited)
        {
            InitBlockMonsterSprites();
        }

        return battleMonsterBlockSprites[grade - 1];
    }

    public void Initialize()
    {
        BaseArcanaPowerListByGrade.Clear();

        // Grades 1 to 7; this table must be filled before InstantiateCharacter below, since
        // GetMonsterBaseAtk indexes it by grade.
        for(int i = 0; i < 7; ++i)
        {
            int power = GameDatabase<PlayerLevelData, PlayerDataManager>.Instance.GetLevelData().ArcanaPower;
            power += Singleton<BlockMonsterSocketDataManager>.Instance.GetAddArcanaPower(Singleton<BattleManager>.Instance.player.CharacterId, i + 1);
            BaseArcanaPowerListByGrade.Add(power);
        }

        playerMonsterDeck = Singleton<BlockMonsterListDM>.Instance.GetPlayerMonsterDeck();

        if (UseTestMonsterPool)
        {
            BattleMonsterPoolParent = TestMonsterPool;

            for (int i = 0; i < BattleMonsterPoolParent.childCount; i++)
            {
                HXCharacterBehaviour characterBehaviour = BattleMonsterPoolParent.GetChild(i).GetComponent<HXCharacterBehaviour>();
                characterBehaviour.gameObject.SetActive(false);
                battleMonsters.Add(characterBehaviour);
            }
        }
        else
        {
            // Hidden so its children stay out of view while the deck units are used.
            TestMonsterPool.gameObject.SetActive(false);
            for (int i = 0; i < playerMonsterDeck.Count; i++)
            {
                GameObject monster = InstantiateCharacter(playerMonsterDeck[i].ToString());
                monster.transform.SetParent(BattleMonsterPoolParent, false);
                monster.SetActive(false);
                battleMonsters.Add(monster.GetComponent<HXCharacterBehaviour>());
            }
        }

        // Counts race skill IDs in deck order; the first ID to reach
        // Prefixes.RaceSkillActivateCount turns on the race skill of the unit at that slot for the
        // player, and the break keeps it to one race skill. With a threshold of 3 and race IDs A,
        // B, A, A, the fourth slot triggers A.
        List<int> raceSkills = new List<int>();

        for (int i = 0; i < playerMonsterDeck.Count; i++)
        {
            BlockMonsterData data = GameDatabase<BlockMonsterData, BlockMonsterDataManager>.Instance.GetObject(playerMonsterDeck[i].ToString());
            if (data != null)
            {
                raceSkills.Add(data.raceSkillID);
                if (raceSkills.FindAll(x => x == data.raceSkillID).Count >= Prefixes.RaceSkillActivateCount)
                {
                    // battleMonsters[i] must be the unit built for deck slot i, which holds when
                    // units are instantiated in the loop above.
                    Singleton<SkillManager>.Instance.InitializeBlockSkill(battleMonsters[i].ability.status.raceSkillId, Singleton<BattleManager>.Instance.player.ability);
                    break;
                }
            }
        }
        // Each deck unit's block skill is set up on that unit's own ability, not the player's.
        for (int i = 0; i < playerMonsterDeck.Count; i++)
        {
            Singleton<SkillManager>.Instance.InitializeBlockSkill(battleMonsters[i].ability.status.blockSkillId, battleMonsters[i].ability);
        }
    }

    /// <summary>
    /// Multiplies the grade's arcana power by the attack coefficient for that grade and level;
    /// level 1 reads coefficient index 0. Arcana power 100 with coefficient 1.5 gives 150.
    /// </summary>
    float GetMonsterBaseAtk(BlockMonsterData mob, int mob_level)
    {
        float baseAtk = 0f;
        baseAtk = BaseArcanaPowerListByGrade[mob.grade - 1] * GameDatabase<BlockMonsterData, BlockMonsterDataManager>.Instance.AttackCoeffients[mob.grade - 1].Coefiient[mob_level - 1];
        Debug.Log ("Monster " + mob.GetTranslatedNameText() + "의 공격력 계수 : " + baseAtk );
        return baseAtk; 
    }

    /// <summary>
    /// Picks the melee or ranged prefab from the data's attack type, gives it the level-scaled
    /// ability with Atk replaced by GetMonsterBaseAtk truncated to int, and swaps in the monster's
    /// Spine skeleton. Returns null, after a warning, when no monster data exists for the ID.
    /// </summary>
    public GameObject InstantiateCharacter(string id)
    {
        BlockMonsterData data = GameDatabase<BlockMonsterData, BlockMonsterDataManager>.Instance.GetObject(id);
        var character = null as GameObject;
        if (data != null)
        {
            if(data.GetAttackType() == AttackType.MELEE)
            {
                character = Instantiate(meleeAttackCharacterPrefab);
            }
            else
            {
                character = Instantiate(rangeAttackCharacterPrefab);
            }
            
            SD_MonsterInfo info = Singleton<BlockMonsterListDM>.Instance.GetMonsterSD(int.Parse(id));
            character.tag = "Player";
            // Atk is written to the object returned by Clone, not to the table's entry, before it
            // is handed to InitStatus.
            AbilityByLevel CurAbility = GameDatabase<AbilityTable, MonsterAbilityTable>.Instance.GetObject(data.AbilityID).GetAbilityByLevel(info.level).Clone() as AbilityByLevel;
            CurAbility.Atk = (int)GetMonsterBaseAtk(data, info.level);
            character.GetComponent<CharacterAbility>().InitStatus(data.ToCharacterStatus(), info.level, CurAbility);
                        
            SkeletonAnimation anim = character.GetComponent<SkeletonAnimation>(); 
            anim.skeletonDataAsset.Clear();
            SkeletonDataAsset characterSpine = Resources.Load<SkeletonDataAsset>(data.spineDataID);
            // A missing skeleton resource falls back to the asset loaded as "303" so the unit
            // still gets a skeleton.
            if (characterSpine == null)
            {
                characterSpine = Resources.Load<SkeletonDataAsset>("303");
            }
            anim.skeletonDataAsset = characterSpine;
            // Rebuilds the animation from the newly assigned asset; the controller's skeleton
            // setup below runs after it.
            anim.Initialize(true);

            character.GetComponent<HXCharacterController>().InitSkeltonAni();
            character.name = data.DataID + "_" + data.GetTranslatedNameText();
        }
        else
        {
            Debug.LogWarning("블록 몬스터 생성 실패 : 아이디가 존재하지 않습니다( " + id + " )");
        }

        return character;
    }

    /// <summary>
    /// Ignores null; otherwise deactivation makes the unit available again to GetObject and
    /// GetMonsterByGrade.
    /// </summary>
    public void PoolObject(HXCharacterBehaviour target)
    {
        if (target == null)
            return;

        target.transform.SetParent(BattleMonsterPoolParent);
        target.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns the first inactive unit whose UnitID matches, or null when every match is active or
    /// none exists; the unit stays inactive, so until activated the same one is returned again.
    /// </summary>
    public HXCharacterBehaviour GetObject(int unit_id)
    {
        foreach (var monster in battleMonsters)
        {
            if (monster.gameObject.activeSelf == false && monster.ability.status.UnitID == unit_id)
            {
                return monster;
            }
        }

        return null;
    }

    /// <summary>
    /// Same first-inactive search as GetObject, matched on Grade instead of UnitID.
    /// </summary>
    public HXCharacterBehaviour GetMonsterByGrade(int grade)
    {
        foreach (var monster in battleMonsters)
        {
            if (monster.gameObject.activeSelf == false && monster.ability.status.Grade == grade)
            {
                return monster;
            }
        }
        return null;
    }
}
