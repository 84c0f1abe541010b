/*
 * Keeps the player's currency counts and tutorial progress across sessions, and sets the language
 * at startup. Currency counts are held in a ten-slot int array inside Assets, indexed by
 * AssetType. Every write through an indexer clamps negatives to zero, saves the whole array with
 * ES3 under AssetsKey, and raises OnAssetValueChanged. Awake sets the language, subscribes to
 * scene changes and loads the counts. Each scene change drops all currency listeners, so listeners
 * must register again afterwards.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
/// <summary>
/// 신규 플레이어 지급 데이터
/// </summary>
public class DataController : Singleton<DataController> {
    /// <summary>
    /// 에셋 데이터 Save Key
    /// </summary>
    public static string AssetsKey = "HXD_ASSETS";
    [Serializable]
    public class Assets {
        /// <summary>
        /// 재화 타입, 갯수 변동시 이벤트 (타입,변경 후 갯수)
        /// </summary>
        public Action<AssetType, int> OnAssetValueChanged;
        /// <summary>
        /// 보유하고 있는 재화 갯수
        /// </summary>
        int[] assets = new int[10];

        /// <summary>인덱스 값 사용할 경우</summary>
        public int this[int index] {
            get {
                return assets[index];
            }
            // A negative result becomes 0, so taking more than is held empties the slot instead of
            // going below zero. The log shows the requested value before clamping, while listeners
            // get the clamped value.
            set {
                assets[index] = value;
                if (assets[index] < 0) {
                    assets[index] = 0;
                }

                // Each write saves immediately, so several changes in a row cause one save per
                // change.
                Save();
                Debug.Log(((AssetType)index).ToString() + " Added " + value);
                if (OnAssetValueChanged != null) {
                    OnAssetValueChanged((AssetType)index, assets[index]);
                }

            }
        }
        /// <summary>열거형 에셋타입 사용</summary>
        public int this[AssetType type] {
            get {
                return assets[(int)type];
            }
            set {
                assets[(int)type] = value;
                if (assets[(int)type] < 0) {
                    assets[(int)type] = 0;
                }

                Save();
                Debug.Log(type.ToString() + " Added " + value);
                if (OnAssetValueChanged != null) {
                    OnAssetValueChanged(type, assets[(int)type]);
                }
            }
        }

        public bool IsEnough(AssetType asset, int _value) {
            if (this[asset] >= _value) {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 에셋 소비 처리
        /// </summary>
        /// <param name="asset">에셋 타입</param>
        /// <param name="_value">에셋 갯수</param>
        /// <returns></returns>
        public bool Consume(AssetType asset, int _value) {
            // The check comes first, so a failed Consume changes nothing and fires no event. For
            // example, holding 30 and consuming 50 returns false and the count stays 30.
            if (IsEnough(asset, _value)) {
                this[asset] -= _value;
                return true;
            }
            return false;
        }

        public void Add(AssetType asset, int _value) {
            // Goes through the indexer, so each call causes one save and one change event. A
            // negative value can lower the count, but not below zero.
            this[asset] += _value;
            Debug.Log(asset.ToString() + " Added " + _value);
        }
        /// <summary>
        /// 재화 데이터 세이브
        /// </summary>
        public void Save() {
            ES3.Save<int[]>(DataController.AssetsKey, assets);
        }

        public void Load() {
            if (ES3.KeyExists(DataController.AssetsKey)) {
                assets = ES3.Load<int[]>(DataController.AssetsKey);
                // A save with fewer than ten slots is widened to ten: the old counts are kept, the
                // new slots are filled with zero, and the result is saved back. A saved array that
                // is longer is kept as loaded.
                if(assets.Length < 10)
                {
                    int[] newArray = (int[])assets.Clone();
                    assets = new int[10];

                    for(int i = 0; i < 10; i++)
                    {
                        if(i < newArray.Length)
                        {
                            assets[i] = newArray[i];
                        }
                        else
                        {
                            assets[i] = 0;
                        }
                    }
                    Save();
                }
            }
            else {
                // 에셋 초기화
                for (int i = 0; i < assets.Length; i++) {
                    assets[i] = 0;
                    // On a first run with no saved key, every slot starts at 0 except slot 8,
                    // which starts at 50.
                    if(i == 8)
                    {
                        assets[i] = 50;
                    }
                }
                Save();
            }
            for (int i = 0; i < assets.Length; i++) {
                print("Asset Data Load : " + ((AssetType)i).ToString() + " = " + assets[i]);
            }
        }
    }

   

    public SystemLanguage lang;
    public Assets assets = new Assets();
    /// <summary>
    /// 튜토리얼 진행도 반환
    /// </summary>
    public int TutorialProgress {
        get {
            // ObscuredPrefs returns 0 when no progress has been stored yet.
            return ObscuredPrefs.GetInt("TutorialProgress", 0);
        }
        set {
            ObscuredPrefs.SetInt("TutorialProgress", value);
        }
    }

    private void Awake() {
        if (FindObjectOfType<DataController>() != null) {
            // FindObjectOfType can return this same object, so only a different DataController
            // that already exists causes this one to be destroyed.
            if (FindObjectOfType<DataController>().gameObject.GetInstanceID() != gameObject.GetInstanceID()) {
                Destroy(gameObject);
            }
        }
        ChangeLanguage(lang);
        SceneManager.activeSceneChanged += OnSceneChanged;
        LoadData();
    }

    public void AddAssetValueChangeListener(Action<AssetType, int> listenerAction) {
        assets.OnAssetValueChanged += listenerAction;
    }

    public void RemoveAssetValueChangeListener(Action<AssetType, int> listenerAction) {
        assets.OnAssetValueChanged -= listenerAction;
    }

    public void ChangeLanguage(SystemLanguage language) {
        TranslateLanguage.SetSystemLanguage(language);
    }

    public void LoadData() {
        assets.Load();
    }

    public void OnSceneChanged(Scene a, Scene b) {
        // Clears every subscriber, not only those from the old scene, so objects that persist
        // across scenes must subscribe again.
        assets.OnAssetValueChanged = null;
    }
}
