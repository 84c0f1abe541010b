/*
 * Base for JSON-backed lookup tables that run as MonoBehaviours. On Awake, a table loads a
 * TextAsset from Resources, turns its top-level entries into DatabaseObject items keyed by DataID,
 * and afterwards answers lookups by ID. Subclasses either supply MakeDataObject to build one item
 * per entry, or override ConstructItemDatabase to group several entries into one item.
 */
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;
/// <summary>
/// 게임 데이터베이스 추상클래스 -> 필수 함수 정의
/// </summary>
public abstract class GameDatabase<T1, T2> : MonoBehaviour where T1 : DatabaseObject where T2 : MonoBehaviour {

    protected abstract T1 MakeDataObject(JSONObject jsonObj);

    public bool UseDontDestroyOnLoad;
    protected Dictionary<string, T1> database = new Dictionary<string, T1>();

	private static T2 instance;    // 인스턴스화 시킬 클래스

    protected JSONObject jsonData;
    public string filePath;
    protected bool isDataInited;

	/// <summary>
	/// Finds the first active T2 in the scene on first use and caches it. It stays null if no such
	/// object exists.
	/// </summary>
	public static T2 Instance {
		get {
			if (instance == null) {
				instance = FindObjectOfType<T2>();
			}
			return instance;
		}
	}
    protected virtual void Start() {
        if (UseDontDestroyOnLoad) {
            // Only a root object is marked with DontDestroyOnLoad; a table placed under a parent
            // is left as it is.
            if (gameObject.transform.parent == null) {
                DontDestroyOnLoad(gameObject);
            }
        }
    }
    /// <summary>
    /// Clears the cached instance so the next access searches the scene again instead of returning
    /// a destroyed object.
    /// </summary>
    private void OnDestroy() {
        instance = null;
    }
    public bool IsDataInitialized {
        get {
            return isDataInited;
        }
    }
    protected virtual void Awake() {
        ConstructItemDatabase();
    }

    protected virtual bool LoadJsonData(string path) {
        // The path is relative to a Resources folder and is given without a file extension.
        TextAsset jsonTextFile = Resources.Load<TextAsset>(filePath);
        if (jsonTextFile != null) {
            jsonData = JSONObject.Parse(jsonTextFile.text);
        }

        if (jsonData == null) {
            Debug.LogWarning(gameObject.name + " - JSON 데이터를 불러올 수 없습니다." + path);
            return false;
        }

        return true;

    }

    public virtual void ConstructItemDatabase() {
        LoadJsonData(filePath);

        if (jsonData == null) {
            return;
        }

        IEnumerator keyEnumrator = jsonData.GetEnumerator();

        while (keyEnumrator.MoveNext()) {
            KeyValuePair<string, JSONValue> pair = (KeyValuePair<string, JSONValue>)keyEnumrator.Current;
            JSONObject jsonObj = pair.Value.Obj;
            
            // Each top-level value is expected to be a JSON object. A null item is skipped with a
            // warning, and when a DataID repeats, the first item is kept.
            T1 item = MakeDataObject(jsonObj);
            if (item != null) {
                if (database.ContainsKey(item.DataID)) {
                    Debug.LogError(gameObject.name + "(" + typeof(T2).ToString() + ") 중복키 발견 : " + item.DataID);
                }
                else {
                    database.Add(item.DataID, item);
                }
            }
            else {
                Debug.LogWarning(gameObject.name + "(" + typeof(T2).ToString() + ") 데이터베이스 초기화 중 NULL인 객체가 발생하였습니다.");
            }
        }

        isDataInited = true;
        Debug.Log(gameObject.name + "(" + typeof(T2).ToString() + ")" + "데이터베이스 초기화 완료. " + database.Count + "개 데이터");
    }

    public virtual T1 GetObject(string id) {
        if (database.ContainsKey(id)) {
            return database[id];
        }

        return null;
    }

    /// <summary>
    /// Returns the live dictionary itself, so any change made through it changes the table.
    /// </summary>
    public Dictionary<string, T1> GetDataBase() {
        return database;
    }

    public int Count {
        get {
            return database.Count;
        }
    }

}
