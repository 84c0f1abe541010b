/*
 * Adds bonuses from the monsters placed in a character's weapon sockets. Each socket slot, from 0
 * up to Prefixes.WeaponSocketMaxCount, is resolved the same way: the slot's monster id leads to
 * the monster's data row, then to its level record, then to its socket ability record. A slot is
 * skipped when its id is zero or less, when its socketAbilityID is empty, or when the socket
 * record is missing. The per-level value is always ValueList[level - 1]. Stat effects (CRI, HP,
 * DEF, EVA) are added to a status or ability, and the MOB_DAMAGE_ADD effects are only summed by
 * grade for arcana power.
 */
using System;
using UnityEngine;
using RaltaTra;

public class BlockMonsterSocketDataManager : Singleton<BlockMonsterSocketDataManager>
{
    public void ApplySocketDataToStatus(string CharacterId, ref CharacterStatus status) {
        for (int i = 0; i < Prefixes.WeaponSocketMaxCount; i++) {
            // Ids of zero or less mark an empty slot, so the slot is skipped before any table
            // lookup.
            int SocketMonsterId = GameDatabase<AbilityTable, CharacterUpgradeDM>.Instance.GetSocketMonsterId(CharacterId, i);
            if (SocketMonsterId <= 0)
                continue;
            var monsterLvData = GameDatabase<BlockMonsterData, BlockMonsterDataManager>.Instance.
                GetObject(SocketMonsterId.ToString());
            // This record only supplies the monster's level, which picks the value entry below:
            // level 1 reads ValueList[0] and level 12 reads ValueList[11].
            var sd = Singleton<BlockMonsterListDM>.Instance.GetMonsterSD(SocketMonsterId);
            // An empty socketAbilityID means this monster has no socket effect, so no socket table
            // lookup is made.
            if (monsterLvData.socketAbilityID.Equals(string.Empty))
                continue;

            BlockMonsterSocketData monsterSocketData =
                GameDatabase<BlockMonsterSocketData, BlockMonsterSocketDataTable>.Instance.GetObject(monsterLvData.socketAbilityID);
            // A missing socket record logs an error and skips only this slot, so the other sockets
            // still apply.
            if (monsterSocketData == null) {
                Debug.LogError("소켓데이터가 없다는데? = " + monsterLvData.socketAbilityID);
                continue;
            }

            // The MOB_DAMAGE_ADD cases add nothing here. Their values are counted only by
            // GetAddArcanaPower.
            switch (monsterSocketData.effectType) {
                case BlockMonsterSocketData.SocketEffectType.MOB_DAMAGE_ADD_7:
                    break;
                case BlockMonsterSocketData.SocketEffectType.MOB_DAMAGE_ADD_6:
                    break;
                case BlockMonsterSocketData.SocketEffectType.MOB_DAMAGE_ADD_5:
                    break;
                case BlockMonsterSocketData.SocketEffectType.MOB_DAMAGE_ADD_4:
                    break;
                case BlockMonsterSocketData.SocketEffectType.MOB_DAMAGE_ADD_3:
                    break;
                case BlockMonsterSocketData.SocketEffectType.MOB_DAMAGE_ADD_2:
                    break;
                case BlockMonsterSocketData.SocketEffectType.MOB_DAMAGE_ADD_1:
                    break;
                case BlockMonsterSocketData.SocketEffectType.ADD_CRI:
                    // CRI and EVA table values are divided by 100, so a stored 150 adds 1.5. HP
                    // and DEF values are added unchanged.
                    status.GetCurrentStatus().
                        AddToStatusValue(StatusType.CRI, monsterSocketData.ValueList[sd.level - 1] / 100f);
                    break;
                case BlockMonsterSocketData.SocketEffectType.ADD_HP:
                    status.GetCurrentStatus().
                        AddToStatusValue(StatusType.HP, monsterSocketData.ValueList[sd.level - 1]);
                    break;
                case BlockMonsterSocketData.SocketEffectType.ADD_DEF:
                    status.GetCurrentStatus().
                        AddToStatusValue(StatusType.DEF, monsterSocketData.ValueList[sd.level - 1]);
                    break;
                case BlockMonsterSocketData.SocketEffectType.ADD_EVA:
                    status.GetCurrentStatus().
                        AddToStatusValue(StatusType.EVA, monsterSocketData.ValueList[sd.level - 1] / 100f);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Works like ApplySocketDataToStatus, but the bonuses go into the ability's init status, which
    /// is applied once after every slot has been read.
    /// </summary>
    public void ApplySocketDataToAbility(string CharacterId, ref CharacterAbility ability) {

        for (int i = 0; i < Prefixes.WeaponSocketMaxCount; i++) {
            int SocketMonsterId = GameDatabase<AbilityTable, CharacterUpgradeDM>.Instance.GetSocketMonsterId(CharacterId, i);
            if (SocketMonsterId <= 0)
                continue;
            var monsterLvData = GameDatabase<BlockMonsterData, BlockMonsterDataManager>.Instance.
                GetObject(SocketMonsterId.ToString());
            var sd = Singleton<BlockMonsterListDM>.Instance.GetMonsterSD(SocketMonsterId);
            if (monsterLvData.socketAbilityID.Equals(string.Empty))
                continue;

            BlockMonsterSocketData monsterSocketData =
                GameDatabase<BlockMonsterSocketData, BlockMonsterSocketDataTable>.Instance.GetObject(monsterLvData.socketAbilityID);
            if (monsterSocketData == null) {
                Debug.LogError("소켓데이터가 없다는데? = " + monsterLvData.socketAbilityID);
                continue;
            }

            switch (monsterSocketData.effectType) {
                case BlockMonsterSocketData.SocketEffectType.MOB_DAMAGE_ADD_7:
                    break;
                case BlockMonsterSocketData.SocketEffectType.MOB_DAMAGE_ADD_6:
                    break;
                case BlockMonsterSocketData.SocketEffectType.MOB_DAMAGE_ADD_5:
                    break;
                case BlockMonsterSocketData.SocketEffectType.MOB_DAMAGE_ADD_4:
                    break;
                case BlockMonsterSocketData.SocketEffectType.MOB_DAMAGE_ADD_3:
                    break;
                case BlockMonsterSocketData.SocketEffectType.MOB_DAMAGE_ADD_2:
                    break;
                case BlockMonsterSocketData.SocketEffectType.MOB_DAMAGE_ADD_1:
                    break;
                case BlockMonsterSocketData.SocketEffectType.ADD_CRI:
                    ability.AddCriticalToInitStatus(monsterSocketData.ValueList[sd.level - 1] / 100f);
                    break;
                case BlockMonsterSocketData.SocketEffectType.ADD_HP:
                    ability.AddHPToInitStatus(monsterSocketData.ValueList[sd.level - 1]);
                    break;
                case BlockMonsterSocketData.SocketEffectType.ADD_DEF:
                    ability.AddDefToInitStatus(monsterSocketData.ValueList[sd.level - 1]);
                    break;
                case BlockMonsterSocketData.SocketEffectType.ADD_EVA:
                    ability.AddEvasionToInitStatus(monsterSocketData.ValueList[sd.level - 1] / 100f);
                    break;
                default:
                    break;
            }
        }
        // This runs after the loop so all socket bonuses are gathered before the init status is
        // applied. It also runs when no slot adds anything.
        ability.ApplyInitStatus();
        Debug.Log("무기 소켓 정보 적용 완료");
    }

    /// <summary>
    /// Sums the per-level values of every socket whose effect type's integer equals grade - 1, and
    /// returns 0 if none match.
    /// </summary>
    public int GetAddArcanaPower(string CharacterId, int grade) {
        int grade_damage = 0;
        for (int i = 0; i < Prefixes.WeaponSocketMaxCount; i++) {
            int SocketMonsterId = GameDatabase<AbilityTable, CharacterUpgradeDM>.Instance.GetSocketMonsterId(CharacterId, i);
            if (SocketMonsterId <= 0)
                continue;
            var monsterLvData = GameDatabase<BlockMonsterData, BlockMonsterDataManager>.Instance.
                GetObject(SocketMonsterId.ToString());
            var sd = Singleton<BlockMonsterListDM>.Instance.GetMonsterSD(SocketMonsterId);
            if (monsterLvData.socketAbilityID.Equals(string.Empty))
                continue;

            BlockMonsterSocketData monsterSocketData =
                GameDatabase<BlockMonsterSocketData, BlockMonsterSocketDataTable>.Instance.GetObject(monsterLvData.socketAbilityID);
            if (monsterSocketData == null) {
                Debug.LogError("소켓데이터가 없다는데? = " + monsterLvData.socketAbilityID);
                continue;
            }

            // The enum starts MOB_DAMAGE_ADD_1 at 0. For grade 3, grade - 1 = 2 matches
            // MOB_DAMAGE_ADD_3, and a level 4 monster adds its ValueList[3].
            if ((int)monsterSocketData.effectType == grade - 1)
                grade_damage += monsterSocketData.ValueList[sd.level - 1];
        }

        Debug.Log("몬스터 등급 " + grade + "의 아르카나 파워 데미지 추가 = " + grade_damage);
        return grade_damage;
    }
}
