// The persistent root that the title scene holds: "GameSystem" kept with DontDestroyOnLoadObject, holding every data
// table and every service singleton that the later scenes use (children in the order their Awake needs them).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace Player
{
    public static partial class Scenes
    {
        public static void BuildSystem()
        {
            // Returning when a GameSystem object already exists makes a rebuilt title scene reuse
            // the one present, instead of adding a second root with every table and service.
            if (GameObject.Find("GameSystem") != null) return;
            var root = Build.Obj("GameSystem");
            root.With<DontDestroyOnLoadObject>();
            var t = root.transform;

            // Table adds a child component named after T, then sets T's public filePath field by
            // reflection to "Data/" plus file. For example, Table<StageDataManager>("StageData")
            // gives "Data/StageData". If T has no public field named filePath, GetField returns
            // null and the SetValue call throws.
            void Table<T>(string file, Action<T> init = null) where T : MonoBehaviour
            {
                var c = Build.Add(typeof(T).Name, t, init, ui: false);
                typeof(T).GetField("filePath").SetValue(c, "Data/" + file);
            }
            Table<TranslateTextDataManager>("TextData");
            Table<StageWaveDataManager>("StageWaveData");
            Table<StageDataManager>("StageData");
            Table<PlayerCharacterRawDM>("PlayerCharacterData");
            Table<BlockMonsterDataManager>("BlockMonsterData", m =>
            {
                // Seven coefficient rows are built, each with MAX_LEVEL entries that rise by 0.1
                // per level: index 0 holds 1.0, index 4 holds 1.4.
                m.AttackCoeffients = new CoeffientByLevel[7];
                for (int g = 0; g < 7; g++)
                {
                    m.AttackCoeffients[g] = new CoeffientByLevel { Coefiient = new float[BlockMonsterData.MAX_LEVEL] };
                    for (int l = 0; l < BlockMonsterData.MAX_LEVEL; l++) m.AttackCoeffients[g].Coefiient[l] = 1f + 0.1f * l;
                }
            });
            Table<MonsterAbilityTable>("MonsterAbilityData");
            Table<BlockMonsterUpgradeTable>("BlockMonsterUpgradeData");
            Table<BlockSkillFactorTable>("BlockSkillFactorData");
            Table<CharacterWeaponUpgradeTable>("CharacterWeaponUpgradeData");
            Table<BlockMonsterSocketDataTable>("BlockMonsterSocketData");
            Table<ItemDatabase>("ItemData");
            Table<WeaponItemDatabase>("WeaponItemData");
            Table<ItemDropPackTable>("ItemDropPackData");
            Table<TreasureBoxDatabase>("TreasureBoxData");
            Table<RecipeDatabase>("RecipeData");
            Table<SkillRawDataManager>("SkillData");
            Table<QuestManager>("QuestData");
            Table<DialogueDataImporter>("DialogueData");
            Table<DialogueConversationDatabase>("DialogueConversationData");
            // The controller is built after the importer and conversation database, so
            // GetComponentInChildren on the root finds both. Built earlier, both lookups would
            // come back null.
            Build.Add<DialogueDataController>("DialogueDataController", t, d =>
            {
                d.importer = t.GetComponentInChildren<DialogueDataImporter>();
                d.conversations = t.GetComponentInChildren<DialogueConversationDatabase>();
            }, ui: false);
            Table<GameProgressManager>("GameProgressData");
            Build.Add<ServerTimeUtils>("ServerTimeUtils", t, null, ui: false);
            Table<PlayerDataManager>("PlayerLevelData");
            Table<CharacterUpgradeDM>("CharacterAbilityData");
            // The language is fixed to English here, not read from the device.
            Build.Add<DataController>("DataController", t, d => d.lang = SystemLanguage.English, ui: false);
            // the stage that the scene holds from the start, serialized in it: the first story stage (1-1), with its waves
            Build.Add<GameParameter>("GameParameter", t, g => g.stageItemData = new StageItemData
            {
                EpisodeID = 1, EpisodeSubID = 1, StageID = "STG_0101", StageNumber = 1, StageOrder = 1, StageTitleText = "Forest Gate",
                StageDescText = "Break through the forest gate.", StageBackgroundID = "BG_FOREST", ClearRewardItemDropPackId = "DP_1_1",
                DarkStarRequirementsList = new List<int> { 9999, 4, 2 }, RecommandBattleAbility = 100, ArcanaEnergyCost = 5,
                victoryCondition = VictoryCondition.WAVE_CLEAR, playPosition = PlayPosition.PLAY_LEFT,
                EnemyList = new List<int> { 1, 1, 2 }.ConvertAll(w => new StageWaveMonsterData { WaveNo = w, MonsterID = 901, MonsterLevel = 1,
                    CharacterScale = 1f, MonsterSkillIDList = new List<int>(), MonsterSkillLevelList = new List<int>() }),
            }, ui: false);
            Build.Add<WeaponStateManager>("WeaponStateManager", t, null, ui: false);
            Build.Add<BlockMonsterListDM>("BlockMonsterListDM", t, d => d.defaultMonsterDeck = new List<int> { 101, 102, 103, 104, 105, 106, 107 }, ui: false);
            Build.Add<ItemInventory>("ItemInventory", t, null, ui: false);
            Build.Add<BlockMonsterSocketDataManager>("BlockMonsterSocketDataManager", t, null, ui: false);
            Build.Add<DailyQuestManager>("DailyQuestManager", t, null, ui: false);
            Build.Add<TreasureBoxManager>("TreasureBoxManager", t, null, ui: false);
            Build.Add<SpriteData>("SpriteData", t, s =>
            {
                s.ResourcePaths = new[] { "Sprites" };
                // Resources.Load returns null when no sprite exists at the path, so missing art
                // leaves a null field here rather than failing the build.
                s.NoImageSprite = Resources.Load<Sprite>("Sprites/NoImage");
                var types = new List<AssetTypeSprite>();
                // One entry per AssetType value from 0 up to but not including MAX, loaded from
                // "Sprites/Asset_" plus the enum name; for example, GOLD loads
                // "Sprites/Asset_GOLD". With the enum's nine values before MAX, this gives nine
                // entries.
                for (var a = (AssetType)0; a < AssetType.MAX; a++)
                    types.Add(new AssetTypeSprite { type = a, sprite = Resources.Load<Sprite>("Sprites/Asset_" + a) });
                s.AssetSprites = types.ToArray();
            }, ui: false);
            BuildAudio(t);
            Build.Add<AnalyticsManager>("AnalyticsManager", t, null, ui: false);
            Build.Add<InAppPurchaser>("InAppPurchaser", t, null, ui: false);
            Build.Add<SocialServiceManager>("SocialServiceManager", t, s => s.UseGPGS = true, ui: false);
        }

        /// <summary>AudioManager: one AudioSource per BGM and per SFX value, in enum order (it indexes them by value).</summary>
        static void BuildAudio(Transform parent)
        {
            var go = Build.Obj("AudioManager", parent);
            // The mixer is created in code with only a name, held by MixLevels and passed to
            // AudioManager through that component.
            var mix = go.With<MixLevels>(m => m.masterMixer = new AudioMixer { name = "MasterMixer" });
            var bgm = Build.Obj("BGM_Root", go.transform);
            // The loop walks every integer from 0 up to MAX, so the values must run without gaps
            // for child i to be value i. An undefined value would still get a child, named by its
            // number. Each BGM clip is given a length of 60.
            for (var b = (BGM)0; b < BGM.MAX; b++)
                Build.Add<AudioSource>(b.ToString(), bgm.transform, s => s.clip = new AudioClip { name = "BGM_" + b, length = 60f }, ui: false);
            var sfx = Build.Obj("SFX_Root", go.transform);
            for (var s = (SFX)0; s < SFX.MAX; s++)
                Build.Add<AudioSource>(s.ToString(), sfx.transform, a => a.clip = new AudioClip { name = "SFX_" + s }, ui: false);
            // The one-shot source sits directly under AudioManager rather than under SFX_Root, so
            // it takes no index among the per-SFX sources.
            var oneShot = Build.Add<AudioSource>("OneShotSFX_Source", go.transform, null, ui: false);
            // AudioManager is added last, after both roots and the one-shot source exist, so every
            // reference set in its init points at a built object.
            go.With<AudioManager>(a =>
            {
                a.mixer = mix;
                a.BGM_Root = bgm;
                a.SFX_Root = sfx;
                a.OneShotSFX_Source = oneShot;
            });
        }
    }
}
