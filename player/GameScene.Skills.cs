// The GameScene's skills and buffs: the block and race skill prefabs (BlockSkills/), the enemy skills under the
// SkillManager, the buff list, the special-move button and the player characters' passive and active skills.
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
    public static partial class Scenes
    {
        static void RegisterSkills()
        {
            // The ids are distinct, so each "BlockSkills/<id>" path is registered once: 1001 to
            // 1010 are block skills and 2001 to 2005 are race skills, in no required order.
            Block<BS_ComboDamageAmplifier>(1001);
            Block<BS_Exhaustion>(1002);
            // Only 1003 needs an init: a generic buff-creating block skill whose buff prefab is
            // the DragonFruit buff, built with the same id 1003, type BUFF and the default turns
            // of -1.
            Block<BlockSkillBuffCreator>(1003, b => b.BuffPrefab = Buff<Buff_DragonFruit>("DragonFruit", 1003, BuffType.BUFF).gameObject);
            Block<RS_WildStrength>(2001);
            Block<RS_GoldPouch>(2002);
            Block<BS_ComboStarter>(1004);
            Block<BS_Evocation>(1005);
            Block<BS_HitCombo>(1006);
            Block<BS_OverPower>(1007);
            Block<BS_PlayerHeal>(1008);
            Block<BS_Shockwave>(1009);
            Block<BS_Spur>(1010);
            Block<RS_Breeze>(2003);
            Block<RS_CunningTrick>(2004);
            Block<RS_EerieAura>(2005);
        }

        /// <summary>
        /// Registers a factory lambda under "BlockSkills/" + id rather than an object. Each skill
        /// gets skill_id = id and buffType PASSIVE before init runs, so an init can still override
        /// them. A null init is skipped.
        /// </summary>
        static void Block<T>(int id, System.Action<T> init = null) where T : BaseBlockSkill
            => Resources.RegisterPrefab("BlockSkills/" + id, () => Build.Obj(typeof(T).Name).With<T>(s => { s.skill_id = id; s.buffType = BuffType.PASSIVE; init?.Invoke(s); }).gameObject);

        /// <summary>
        /// Builds an asset holding one buff component and sets its id, type and InitBuffDuration.
        /// Callers that pass no turns get -1; Guard passes 2, and ComboRateUp and BlockAttackUp
        /// pass 1.
        /// </summary>
        static T Buff<T>(string name, int id, BuffType type, int turns = -1) where T : HXBaseBuff
            => Engine.BuildAsset(() => Build.Obj(name).With<T>(b => { b.skill_id = id; b.buffType = type; b.InitBuffDuration = turns; }));

        static void BuildSkills(PlayManager pm, GameUIManager gui, Transform hud)
        {
            // Every skill built below hangs under this SkillManager's parents, which
            // BuildGameScene has already created through Kids.
            var sm = pm.skillManager;

            // enemy skills: 401 guard (a defender buff on the caster), 402 protector (a shield with block-level break conditions)
            var guard = ScriptableObject.CreateInstance<BaseSkillCreateBuff>();
            // Guard gives its defender buff an InitBuffDuration of 2 turns.
            guard.TargetBuff = Buff<Buff_Defender>("Guard", 401, BuffType.BUFF, 2);
            var protect = ScriptableObject.CreateInstance<SkillProtector>();
            protect.buffObject = Buff<Buff_Protector>("Protector", 402, BuffType.BUFF).gameObject;
            // There is a single level entry, (1, 2). EnemySkills hands this same array to the
            // shield as its cancel conditions, so protect must be filled before the call below.
            protect.BuffSheildCountByLevel = new[] { new Vector2Int(1, 2) };
            AssetSkill(sm, 401, guard);
            AssetSkill(sm, 402, protect);
            // EnemySkills appends the protector, canceller, ice and smoke prefabs to the scene's
            // ObjectPool, which BuildGameScene created before calling here.
            EnemySkills(sm, UnityEngine.Object.FindObjectOfType<ObjectPool>(), protect);
            BuffSkills(sm);

            // buff list
            var list = Build.Add<UI_BuffListManager>("BuffList", hud);
            list.SlotParent = list.transform;
            // The slot prefab is built with a null parent, so BuffSlot leaves its item active.
            list.SlotPrefab = Engine.BuildAsset(() => BuffSlot("BuffSlot", null)).gameObject;
            // Pooled prefabs without a CharacterStatusBar are filtered out. Every remaining bar
            // shares this one slot prefab as its buff icon.
            foreach (var bar in UnityEngine.Object.FindObjectOfType<ObjectPool>().Prefabs.Select(p => p.Prefab.GetComponent<CharacterStatusBar>()).Where(b => b != null))
                bar.BuffIconPrefab = list.SlotPrefab;
            // These three slots are built under the list, so their items start inactive.
            list.MainSkillSlots = Enumerable.Range(0, 3).Select(i => BuffSlot("MainSkill" + i, list.transform)).ToArray();

            // the item skill's slot: 501 heal (mana 30, 3 turns' cooldown)
            var heal = ScriptableObject.CreateInstance<BaseSkillTargetHeal>();
            heal.healType = BaseSkillTargetHeal.HealingAmountType.ByMaxHP;
            // Points(0.3f, true) yields 0.3 with HandleType IncreasedToPercentOfPoint.
            heal.healingAmountByLevel = new[] { Points(0.3f, true) };
            var slot = Build.Add<Slot>("ItemSkill", sm.SkillSlotsParent);
            var item = Build.Add<SkillItem>("Item", slot, i =>
            {
                i.SlotItemImage = i.GetComponent<Image>();
                i.ImageCoolDown = Build.Add<Image>("CoolDown", i);
                i.TextCoolDown = Build.Add<Text>("CoolDownText", i);
            });
            // Passing item.transform puts the skill under the item rather than under
            // EnemySkillsParent.
            var skill = AssetSkill(sm, 501, heal, item.transform);
            // This replaces the property set by AssetSkill (ONATTACK, cooldown 2, name "ES_501")
            // with an immediate trigger, a mana cost of 30 and a cooldown of 3. data.name stays
            // "ES_501".
            skill.skillData.skillProperty = new SkillProperty { skillID = 501, skillName = "Heal", skillTriggerType = SkillTriggerType.IMMEDIATLY, costType = CostType.MANA, costAmount = 30, coolDown = 3 };
            // Assigns SkillItem's non-public instance field "skill" by reflection. If that field
            // did not exist, GetField would return null and SetValue would throw a
            // NullReferenceException.
            typeof(SkillItem).GetField("skill", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(item, skill);
            slot.slotItem = item;

            // toasts (a skill's cost not met, an enemy that can't be chosen)
            var toasts = Build.Add<ToastPopupManager>("Toasts", UnityEngine.Object.FindObjectOfType<UIController>());
            toasts.InitPosition = Build.Obj("InitPosition", toasts, ui: true).transform;
            // Three toast popups are built, each with an Image background and a TextMeshPro text
            // child.
            toasts.Popups = Enumerable.Range(0, 3).Select(i => Build.Add<UI_ToastPopup>("Toast" + i, toasts, t =>
            {
                t.background = t.gameObject.AddComponent<Image>();
                t.content = Build.Add<TMPro.TextMeshProUGUI>("Text", t);
            })).ToArray();

            // special move
            gui.SpecialMoveButton.gameObject.AddComponent<UI_SpecialMoveButtonController>();
            // Clicking the special-move button calls the battle manager's UsePlayerActiveSkill.
            gui.SpecialMoveButton.onClick.AddPersistent((UnityAction)pm.battleManager.UsePlayerActiveSkill);
        }

        /// <summary>
        /// Example for id 403: SkillData "ES_403", an ONATTACK trigger with cooldown 2, one
        /// execution step, and a Skill named "ES_403" under EnemySkillsParent with an empty target
        /// list. The Skill is returned so a caller can change its data afterwards, as the heal does
        /// for 501.
        /// </summary>
        static Skill AssetSkill(SkillManager sm, int id, BaseSkill step, Transform parent = null)
        {
            var data = ScriptableObject.CreateInstance<SkillData>();
            data.name = "ES_" + id;
            data.skillProperty = new SkillProperty { skillID = id, skillName = data.name, skillTriggerType = SkillTriggerType.ONATTACK, coolDown = 2 };
            data.ExeSkills = new[] { step };
            return Build.Add<Skill>(data.name, parent ?? sm.EnemySkillsParent, s => { s.skillData = data; s.targets = new System.Collections.Generic.List<HXCharacterController>(); }, ui: false);
        }

        /// <summary>403 mana recovery, 404 melee attack, 405 heal, 406 ice blocks, 407 smoke; the protector's
        /// break conditions and orbit, the pooled parts.</summary>
        static void EnemySkills(SkillManager sm, ObjectPool pool, SkillProtector protect)
        {
            var mana = ScriptableObject.CreateInstance<BaseSkillManaRecovery>();
            // Points(10, false) means an absolute 10 (AddAbsolute) rather than a percentage.
            mana.RecoveryManaAmountByLevel = new[] { Points(10, false) };
            var melee = ScriptableObject.CreateInstance<BaseSkillMeleeAttack>();
            melee.UseFindTarget = true;
            melee.Delay = 0.7f;   // the charge starts once the skill animation is over (it would stop the charge)
            // Points(2, true) yields attack point 2 with HandleType IncreasedToPercentOfPoint.
            melee.attackPointByLevel = new[] { Points(2, true) };
            var heal = ScriptableObject.CreateInstance<BaseSkillTargetHeal>();
            heal.healType = BaseSkillTargetHeal.HealingAmountType.ByMaxHP;
            heal.healingAmountByLevel = new[] { Points(0.25f, true) };
            var ice = ScriptableObject.CreateInstance<SkillMakeIceBlock>();
            ice.IceBlockPrefab = Engine.BuildAsset(() => Build.Add<IceBlock>("IceBlock", null, b => b.blockImage = b.gameObject.AddComponent<Image>()).gameObject);
            // There is one level, with a target count from 2 to 4.
            ice.TargetMinMaxCountByLevel = new[] { new Vector2Int(2, 4) };
            var smoke = ScriptableObject.CreateInstance<Skill_Smoke>();
            // Three levels last 2, 3 and 4 turns.
            smoke.DurationTurnsByLevel = new[] { 2, 3, 4 };
            // The smoke prefab is built inactive.
            smoke.SmokePrefab = Engine.BuildAsset(() => Build.Add<NextBlockBlinder>("Smoke", null, b =>
            {
                b.SmokeImage = Build.Add<Image>("SmokeImage", b);
                b.TurnRemainText = Build.Add<Text>("TurnRemainText", b);
            }, active: false).gameObject);
            AssetSkill(sm, 403, mana);
            AssetSkill(sm, 404, melee);
            AssetSkill(sm, 405, heal);
            AssetSkill(sm, 406, ice);
            AssetSkill(sm, 407, smoke);

            // The component is always found, because the Buff<Buff_Protector> call in BuildSkills
            // built this object.
            var shield = protect.buffObject.GetComponent<Buff_Protector>();
            shield.IsCreateBuffCanceller = true;
            // This assigns an array reference, so the shield and the skill share one array; a
            // change to one is seen by the other.
            shield.cancelConditions = protect.BuffSheildCountByLevel;
            // The orbit starts with an empty array of charge balls.
            shield.orbit = Build.Add<OrbitController>("Orbit", shield, o => o.chargeBalls = new SwordChargeBall[0], ui: false);
            var canceller = Engine.BuildAsset(() => Build.Add<BuffCanceller>("BuffCanceller", null, c =>
            {
                // Seven sprites are named Condition1 to Condition7, while the four renderer
                // children below are named Condition0 to Condition3.
                c.ConditionSprites = Enumerable.Range(1, 7).Select(i => new Sprite { name = "Condition" + i }).ToArray();
                for (int i = 0; i < 4; i++) Build.Add<SpriteRenderer>("Condition" + i, c, ui: false);
            }, ui: false));
            // Concat keeps the existing pool entries first, so their indices, such as the DropItem
            // at index 2, do not move. Each new prefab gets a buffer of 3 through PoolItem.
            pool.Prefabs = pool.Prefabs.Concat(new[] { protect.buffObject, canceller.gameObject, ice.IceBlockPrefab, smoke.SmokePrefab }.Select(PoolItem)).ToArray();
        }

        /// <summary>408-414: a buff or debuff given to the caster (waffle, extract, decrease attack, silence, combo rate up,
        /// block attack up for grades 1 and 2, poison).</summary>
        static void BuffSkills(SkillManager sm)
        {
            // The casts below depend on these positions: index 1 must be Buff_Extract and index 5
            // must be Buff_MonsterBlockAttackPointIncrease. Reordering the array throws an
            // InvalidCastException.
            HXBaseBuff[] buffs =
            {
                Buff<Buff_HoneyWaffle>("HoneyWaffle", 408, BuffType.BUFF),
                Buff<Buff_Extract>("Extract", 409, BuffType.BUFF),
                Buff<Debuff_DecreaseAttack>("DecreaseAttack", 410, BuffType.DEBUFF),
                Buff<Debuff_Silence>("Silence", 411, BuffType.DEBUFF),
                Buff<Buff_ComboDamageIncreaseRateUp>("ComboRateUp", 412, BuffType.BUFF, 1),
                Buff<Buff_MonsterBlockAttackPointIncrease>("BlockAttackUp", 413, BuffType.BUFF, 1),
                Buff<Debuff_Poison>("Poison", 414, BuffType.DEBUFF),
            };
            ((Buff_Extract)buffs[1]).atkIncreaseRate = 0.5f;
            ((Buff_MonsterBlockAttackPointIncrease)buffs[5]).TargetBlockLevels = new[] { 1, 2 };
            // Each buff is wrapped in its own create-buff step and registered under the buff's own
            // skill_id, so the skills are 408 to 414 in array order.
            foreach (var b in buffs)
            {
                var step = ScriptableObject.CreateInstance<BaseSkillCreateBuff>();
                step.TargetBuff = b;
                AssetSkill(sm, b.skill_id, step);
            }
        }

        /// <summary>
        /// When percent is true, the handle type is IncreasedToPercentOfPoint; otherwise it is
        /// AddAbsolute.
        /// </summary>
        static PointHandlingType Points(float point, bool percent)
            => new PointHandlingType { point = point, handleType = percent ? PointHandlingType.HandleType.IncreasedToPercentOfPoint : PointHandlingType.HandleType.AddAbsolute };

        static Slot BuffSlot(string name, Transform parent)
        {
            var slot = Build.Add<Slot>(name, parent);
            // The item is active only when there is no parent, which is the prefab template case.
            // Slots built under a parent start with a hidden item.
            var item = Build.Add<SlotItem_Skill>("Item", slot, active: parent == null);
            item.SlotItemImage = item.GetComponent<Image>();
            item.DurationText = Build.Add<TMPro.TextMeshProUGUI>("DurationText", item);
            slot.slotItem = item;
            return slot;
        }

        /// <summary>The player character's passives (one a slot, unlocked by level) and its special move's parts.</summary>
        static void PlayerSkills(HXPlayerCharacterSkill skills, HXCharacterBehaviour ch, bool melee)
        {
            var p = skills.playerSkillsParent;
            // Melee characters get HeadCrush, CriticalHit and Evasion; others get ShadowEnchant,
            // Meditation and PowerAmplification. The arrays hold one value per level.
            HXBasePassiveSkill[] passives = melee
                ? new HXBasePassiveSkill[] { Build.Obj("HeadCrush", p).With<SkillHeadCrush>(), Build.Obj("CriticalHit", p).With<SkillCriticalHit>(c => c.criticalProbability = new[] { 0.1f, 0.2f, 0.3f }), Build.Obj("Evasion", p).With<SkillEvasion>() }
                : new HXBasePassiveSkill[] { Build.Obj("ShadowEnchant", p).With<SkillShadowEnchant>(s => s.increaseAttackByCharge = new[] { 0.1f, 0.2f, 0.3f, 0.4f, 0.5f }), Build.Obj("Meditation", p).With<SkillMeditation>(), Build.Obj("PowerAmplification", p).With<SkillPowerAmplification>(s => s.increaseAttackBySkillLevel = new[] { 0.1f, 0.2f, 0.3f }) };
            for (int i = 0; i < passives.Length; i++)
            {
                // Melee passives get ids 102 to 104 and the others 112 to 114, following the
                // active skills 101 and 111 that Character assigns.
                passives[i].skill_id = (melee ? 102 : 112) + i;
                passives[i].buffType = BuffType.PASSIVE;
                passives[i].caster = ch;
            }
            // This must run after Character has set ActiveSkill, because it reads that skill here.
            SpecialMoveParts(skills.ActiveSkill, ch);
        }

        /// <summary>A special move that no character's prefab carries (sword tempest, meteor strike) put on the character
        /// as its prefab would carry it, in place of its own.</summary>
        public static T SpecialMove<T>(HXCharacterBehaviour ch, int id) where T : HXBaseActiveSkill
        {
            // The cast requires a player character; an HXEnemyCharacterSkill controller throws an
            // InvalidCastException.
            var skills = (HXPlayerCharacterSkill)ch.skillController;
            // DestroyImmediate removes the old move at once rather than at the end of the frame,
            // so only the new one remains under the character.
            UnityEngine.Object.DestroyImmediate(skills.ActiveSkill.gameObject);
            // The new move sits under the character's transform, as the prefab's own move does,
            // and is flagged IsActive.
            var a = Build.Obj(typeof(T).Name, ch.transform).With<T>(k => { k.skill_id = id; k.IsActive = true; });
            skills.ActiveSkill = a;
            SpecialMoveParts(a, ch);
            return a;
        }

        static void SpecialMoveParts(HXBaseActiveSkill a, HXCharacterBehaviour ch)
        {
            a.caster = ch;
            a.buffType = BuffType.CHARACTER_SKILL;
            // Example: id 101 gives "SKILL_NAME_101".
            a.SkillNameTextID = "SKILL_NAME_" + a.skill_id;
            // Each call adds a ParticleSystem child under the skill.
            ParticleSystem Particle(string name) => Build.Add<ParticleSystem>(name, a, ui: false);
            // The checks are separate ifs, so only the block matching the skill's concrete type
            // fills its fields.
            if (a is SkillShadowStrike s)
            {
                (s.ChargeParticle, s.ExplosionParticle, s.ImpactAS) = (Particle("Charge"), Particle("Explosion"), a.gameObject.AddComponent<AudioSource>());
                // Damage is given per level: 1, 1.5 and 2.
                s.DamageArr = new[] { 1f, 1.5f, 2f };
            }
            if (a is SkillSwordTempest t)
            {
                (t.ChargeParticle, t.ExplosionParticle, t.ImpactAS) = (Particle("Charge"), Particle("Explosion"), a.gameObject.AddComponent<AudioSource>());
                t.DamageArr = new[] { 1.5f, 2f, 2.5f };
                // The search includes inactive children. It finds nothing on a ranged character,
                // whose passives hold no SkillCriticalHit.
                t.skillCriticalHit = ch.GetComponentInChildren<SkillCriticalHit>(true);
            }
            if (a is SkillMeteorStrike m)
            {
                (m.MeteorParticle, m.ExplosionParticle, m.ImpactAS) = (Particle("Meteor"), Particle("Explosion"), a.gameObject.AddComponent<AudioSource>());
                m.MeteorStartPoint = Build.Obj("MeteorStart", a.transform).transform;
                // The start and destination points are local to the skill's object, at (4, 6) and
                // (7, 0).
                m.MeteorStartPoint.localPosition = new Vector3(4, 6, 0);
                m.MeteorDestinationPoint = Build.Obj("MeteorDestination", a.transform).transform;
                m.MeteorDestinationPoint.localPosition = new Vector3(7, 0, 0);
                m.MeteorDamage = new[] { 2f, 2.5f, 3f };
            }
            if (a is SkillBloodlust b)
            {
                b.AuraEffect = Particle("Aura");
                b.SlashEffect = Particle("Slash");
            }
        }
    }
}
