/*
 * Serializable save records for one character's upgrade state and its weapon: level, unlocked
 * flag, weapon level, three socket colors and three socketed monster ids. Clone gives a deep copy
 * with new socket arrays, so the copy can be changed without touching the original.
 */
using UnityEngine;

[System.Serializable]
public class SD_CharacterUpgradeInfo : System.ICloneable
{
    public string CharacterId;
    public int level;
    public bool enable;
    public SD_CharacterWeaponState Weapon;

    public SD_CharacterUpgradeInfo()
    {
        Weapon = new SD_CharacterWeaponState();

    }
    public SD_CharacterUpgradeInfo(string _id, int _level, bool _enable)
    {
        CharacterId = _id;
        level = _level;
        enable = _enable;
        Weapon = new SD_CharacterWeaponState();

    }

    /// <summary>
    /// Copies both socket arrays with Array.Clone. If Weapon is null, the copy's Weapon is set to
    /// null, replacing the one its constructor made.
    /// </summary>
    public object Clone()
    {
        SD_CharacterUpgradeInfo temp = new SD_CharacterUpgradeInfo(CharacterId, level, enable);
        if (Weapon != null)
        {
            temp.Weapon.level = Weapon.level;
            temp.Weapon.socketLevels = (int[])Weapon.socketLevels.Clone();
            temp.Weapon.socketBlocks = (int[])Weapon.socketBlocks.Clone();
        }
        else
        {
            temp.Weapon = null;
        }
        return temp;
    }

}

[System.Serializable]
public class SD_CharacterWeaponState
{
    /// <summary>
    /// Static, so one value is shared by every weapon state.
    /// </summary>
    public static int MaxUpgradeLevel = 20;
    public int level; // 무기 레벨
    public int[] socketLevels = new int[3]; // 소켓 몬스터 색상과 등급
    public int[] socketBlocks = new int[3];  // 소켓에 들어있는 몬스터 아이디

    public SD_CharacterWeaponState()
    {
        level = 1;
        socketLevels[0] = 0;
        socketLevels[1] = 0;
        socketLevels[2] = 0;
        socketBlocks[0] = 0;
        socketBlocks[1] = 0;
        socketBlocks[2] = 0;
    }
    public void SetLevel(int _level)
    {
        level = _level;
    }
}
