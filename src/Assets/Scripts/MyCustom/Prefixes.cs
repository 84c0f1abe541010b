/*
 * Holds shared constants: colors per block level, buff icon colors, item ids, combo gauge gains
 * and a cost formatter.
 */
using UnityEngine;

public class Prefixes : MonoBehaviour
{
    /// <summary>
    /// Indexed by level number in BlockInterfaceManager; a level outside 0 to 7 throws
    /// IndexOutOfRangeException.
    /// </summary>
    public static Color[] LevelColors = {
            Color.white,
            Color.green,
            Color.yellow,
            new Color(1f,0.5f,0f),
            Color.red,
            new Color(0f, 0.25f, 1f),
            Color.magenta,
            Color.white
        };

    /// <summary>
    /// Uses group separators and no decimals in the current culture, so 1234567 becomes 1,234,567
    /// where the separator is a comma.
    /// </summary>
    public static string ToCostFormat(int cost)
    {
        return string.Format("{0:n0}", cost);
    }

    public static int WhileLimit = 1000;

    public static Color TransparentColor = new Color(1, 1, 1, 0);

    public static Color BuffIconColor = new Color32(51, 206, 255, 255);
    public static Color DebuffIconColor = new Color32(255, 104, 51, 255);

    public static string[] AssetItemIds =
    {
        "IT_0016",
        "IT_0017",
        "IT_0018",
        "IT_0019",
        "IT_0020",
        "IT_0021",
        "IT_0022",
        "IT_0023",
        "IT_0024",
        "IT_0025"
    };

    public static string MonsterBlockItemId = "IT_0999";

    /// <summary>
    /// 블럭 넘버별 필요 특별게이지 증가량
    /// </summary>
    public static float[] SPGenerationByCombo = { 0, 0, 1, 5, 10, 25, 100 };

    public static int RaceSkillActivateCount = 4;

    public static string ProjectileResourcePath = "Prefabs/Projectiles/";

    public static int WeaponSocketMaxCount = 3;
}
