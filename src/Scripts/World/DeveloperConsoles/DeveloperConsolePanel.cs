/*
 * A developer panel that, on Awake, rebuilds the BlockBuilder grid from bounds stored in
 * ObscuredPrefs. It also loads the FPS flag and four block-creation counters. The toggle and
 * counter methods write their values straight back to the prefs. The two Build presets save new
 * bounds and reload GameScene, so the next Awake builds with them. GameWin and GameLose force an
 * outcome on PlayManager.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class DeveloperConsolePanel : Singleton<DeveloperConsolePanel>
{
    [Header("Base Links")]
    public DeveloperConsoleRunner runner;

    // 메뉴
    [Header("UI Elements")]
    #region Console
    public Toggle ToggleFPS;
    public Text BlockCreatedCountText;
    public BlockBuilder blockBuilder;
    #endregion Console

    #region MapEditor
    public Text MainCameraSizeText;

    #endregion
    
    [Header("Data")]
    // 블록
    public int[] blockCreatedCount;
    public bool DisplayFPS;
    /// <summary>
    /// The counter key is this prefix with the index appended, giving one saved value per index.
    /// </summary>
    public static string KEY_FPS_ON = "HXDP_KEY_FPS_ON";
    public static string KEY_BLOCK_CREATE = "HXDP_KEY_BLOCK_CREATE_";

    protected void Awake()
    {
        // 블록 빌더 설정
        Vector3Int blockMinCoord = new Vector3Int(ObscuredPrefs.GetInt("MinCoord_X", -2), ObscuredPrefs.GetInt("MinCoord_Y", -3), ObscuredPrefs.GetInt("MinCoord_Z", -2));
        Vector3Int blockMaxCoord = new Vector3Int(ObscuredPrefs.GetInt("MaxCoord_X", 3), ObscuredPrefs.GetInt("MaxCoord_Y", 2), ObscuredPrefs.GetInt("MaxCoord_Z", 2));

        // Clear runs before Build so the grid is rebuilt from scratch with the loaded bounds.
        blockBuilder.blockMaxCoordinate = blockMaxCoord;
        blockBuilder.blockMinCoordinate = blockMinCoord;
        blockBuilder.Clear();
        blockBuilder.Build();

        // Four counters, indices 0 to 3; ShowBlockCreatedCount displays only indices 1 to 3.
        blockCreatedCount = new int[4];

        DisplayFPS = ObscuredPrefs.GetBool(KEY_FPS_ON);
        ToggleFPS.isOn = DisplayFPS;

        for(int i = 0; i < blockCreatedCount.Length; i ++)
        {
            blockCreatedCount[i] = ObscuredPrefs.GetInt(KEY_BLOCK_CREATE + i);
        }
    }

    protected override void Start()
    {
        base.Start();
    }

    public void UseFPS(Toggle toggleFPS)
    {
        DisplayFPS = toggleFPS.isOn;
        ObscuredPrefs.SetBool(KEY_FPS_ON, DisplayFPS);
    }

    /// <summary>
    /// An index outside 0 to 3 throws IndexOutOfRangeException; each increment is saved at once.
    /// </summary>
    public void AddBlockCreateCount(int count)
    {
        blockCreatedCount[count]++;

        ObscuredPrefs.SetInt(KEY_BLOCK_CREATE + count, blockCreatedCount[count]);
    }

    public void ShowBlockCreatedCount()
    {
        BlockCreatedCountText.text = "블록 1개 생성 : " + blockCreatedCount[1];
        BlockCreatedCountText.text += "\n블록 2개 생성 : " + blockCreatedCount[2];
        BlockCreatedCountText.text += "\n블록 3개 생성 : " + blockCreatedCount[3];
    }

    /// <summary>
    /// Sets bounds of -2 to 2 on every axis, a 5x5x5 range, then saves before the reload so the
    /// next Awake reads them.
    /// </summary>
    public void BuildToLegacy()
    {
        ObscuredPrefs.SetInt("MinCoord_X", -2);
        ObscuredPrefs.SetInt("MinCoord_Y", -2);
        ObscuredPrefs.SetInt("MinCoord_Z", -2);

        ObscuredPrefs.SetInt("MaxCoord_X", 2);
        ObscuredPrefs.SetInt("MaxCoord_Y", 2);
        ObscuredPrefs.SetInt("MaxCoord_Z", 2);

        ObscuredPrefs.Save();

        LoadingSceneManager.LoadScene("GameScene");
    }

    /// <summary>
    /// Sets x from -2 to 3, y from -3 to 2 and z from -2 to 2, which are the same bounds Awake uses
    /// as defaults.
    /// </summary>
    public void BuildToPlusVer()
    {
        ObscuredPrefs.SetInt("MinCoord_X", -2);
        ObscuredPrefs.SetInt("MinCoord_Y", -3);
        ObscuredPrefs.SetInt("MinCoord_Z", -2);

        ObscuredPrefs.SetInt("MaxCoord_X", 3);
        ObscuredPrefs.SetInt("MaxCoord_Y", 2);
        ObscuredPrefs.SetInt("MaxCoord_Z", 2);

        ObscuredPrefs.Save();
        
        LoadingSceneManager.LoadScene("GameScene");
    }

    /// <summary>
    /// A win sets the end condition and the END state directly, while a loss goes through
    /// OnGameFailure.
    /// </summary>
    public void GameWin()
    {
        Singleton<PlayManager>.Instance.gameEndState = HEXA.GameEndCondition.WIN;
        Singleton<PlayManager>.Instance.currentState = GameState.END;
    }

    public void GameLose()
    {
        Singleton<PlayManager>.Instance.OnGameFailure();
    }
}
