/*
 * Drives one dungeon building in the lobby through the states SEALED, UNSEALABLE, BUILDABLE,
 * UPGRADABLE and UPGRADE_MAX, and saves that state with ES3 under StructureId. Awake caches the
 * child building objects and wires up the click button. Initialize resets the state, loads any
 * saved data, moves a sealed structure to UNSEALABLE once its unlock item is held, and calls
 * SetState to show the matching objects. Unseal, Build and Upgrade change and save the state
 * first, then run a coroutine that hides the UI, focuses the camera, plays effects, refreshes the
 * visuals and restores everything before calling the caller's callback. Level picks which cached
 * child is shown: level N shows child N-1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class BaseDungeonStructure : MonoBehaviour
{
    public string StructureId;
    public DungeonStructureStateData stateData;
    public WorldObjectButton button;
    public GameObject SealObject;
    public GameObject Structures;
    public BaseArtifactObject artifacts;
    public Transform BuildEffectRoot;
    public ParticleSystem UnsealableParticle;
    public ParticleEventHandler unsealEvent;
    public StructurePosition structurePosition;
    public UI_CanvasCameraPair OnClickRunPair;
    public UnityEvent OnClickWhenStructureActivated;
    public GameObject NPC;

    /// <summary>
    /// Children of Structures in hierarchy order; index i is the visual for level i+1, so the count
    /// is the top level that LoadState and Upgrade compare against.
    /// </summary>
    private List<GameObject> StructureList = new List<GameObject>(); //현재 던전구조물 내부 건축물의 개수
    public int StructureCount { get => StructureList.Count; }
    /// <summary>
    /// Zoom passed to LobbyManager.Zoom by the unseal and build animations; the second zoom step
    /// goes 0.2 further, e.g. -3 then -3.2.
    /// </summary>
    public float OnAddZoomLevel = -3f;

    /// <summary>
    /// Raised at the end of every SetState, after the visuals have been updated.
    /// </summary>
    public System.Action OnStateChanged;
    protected virtual void Awake()
    {
        // LoadState and SetStructureObject read this list, so it must be filled before Initialize
        // runs.
        for (int i = 0; i < Structures.transform.childCount; i++)
        {
            StructureList.Add(Structures.transform.GetChild(i).gameObject);
        }
        button = GetComponentInChildren<WorldObjectButton>();
        button.OnClick.AddListener(OnClick);
        // The particle stays off until SetState reaches UNSEALABLE and turns it on.
        ParticleSystem.MainModule main = UnsealableParticle.main;
        main.playOnAwake = false;
        UnsealableParticle.gameObject.SetActive(false);
    }

    DungeonStructureData data;

    public virtual void Initialize(DungeonStructureData _data)
    {
        // The defaults make a structure with no saved key start sealed at level 0; LoadState
        // overwrites them when a save exists.
        data = _data;
        stateData.currentState = StructureState.SEALED;
        stateData.Level = 0;
        stateData.ArtifactActivated = false;

        LoadState();

        if (artifacts != null)
        {
            artifacts.Initialize(stateData.ArtifactActivated);
        }

        CheckUnsealable();

        SetState();
    }

    /// <summary>
    /// Moves SEALED to UNSEALABLE once the item named by data.UnlockItemId is found in the
    /// inventory, and saves at once; other states are left alone. It does not refresh the visuals,
    /// so Initialize calls SetState after it.
    /// </summary>
    public void CheckUnsealable()
    {
        if (stateData.currentState == StructureState.SEALED)
        {
            InventoryItemData _t = Singleton<ItemInventory>.Instance.FindItemData(data.UnlockItemId);
            if (_t != null)
            {
                stateData.currentState = StructureState.UNSEALABLE;
                SaveState();
            }
        }
    }

    public virtual void SetState()
    {
        // SEALED and UNSEALABLE show only the seal, BUILDABLE shows neither the seal nor the
        // buildings, and both upgrade states show the buildings and the optional NPC.
        switch(stateData.currentState)
        {
            case StructureState.SEALED:
                SealObject.SetActive(true);

                Structures.SetActive(false);
                if (NPC != null)
                {
                    NPC.SetActive(false);
                }
                break;
            case StructureState.UNSEALABLE:
                SealObject.SetActive(true);

                Structures.SetActive(false);
                if (NPC != null)
                {
                    NPC.SetActive(false);
                }
                UnsealableParticle.gameObject.SetActive(true);
                UnsealableParticle.Play();
                break;
            case StructureState.BUILDABLE:
                SealObject.SetActive(false);

                Structures.SetActive(false);
                if (NPC != null)
                {
                    NPC.SetActive(false);
                }
                break;
            case StructureState.UPGRADABLE:
                SealObject.SetActive(false);

                Structures.SetActive(true);
                if (NPC != null)
                {
                    NPC.SetActive(true);
                }
                break;
            case StructureState.UPGRADE_MAX:
                SealObject.SetActive(false);

                Structures.SetActive(true);
                if (NPC != null)
                {
                    NPC.SetActive(true);
                }
                break;
        }

        // Picks which child inside Structures is shown for the current Level.
        SetStructureObject();
        OnStateChanged?.Invoke();
    }

    public virtual void SaveState()
    {
        // An id that is blank or only whitespace is refused with a warning, so nothing is written
        // under an empty key.
        if (StructureId.Trim().Equals(string.Empty))
        {
            Debug.LogWarning("던전 구조물 " + gameObject.name + "의 ID가 없어 상태를 저장할 수 없습니다.");
            return;
        }

        ES3.Save(StructureId, stateData);
    }

    /// <summary>
    /// After loading, the state is checked against the number of level visuals. A Level equal to
    /// StructureList.Count forces UPGRADE_MAX. A saved UPGRADE_MAX below that count drops back to
    /// UPGRADABLE only when there is more than one visual and Level is between 1 and Count-1.
    /// </summary>
    public virtual void LoadState()
    {
        if (ES3.KeyExists(StructureId))
        {
            stateData = ES3.Load<DungeonStructureStateData>(StructureId);
        }

        // Example with 3 children: Level 3 becomes UPGRADE_MAX whatever was saved; a saved
        // UPGRADE_MAX at Level 2 becomes UPGRADABLE and is saved again.
        if (stateData.Level == StructureList.Count)
        {
            stateData.currentState = StructureState.UPGRADE_MAX;
            SaveState();
        }else if(stateData.currentState == StructureState.UPGRADE_MAX)
        {
            if(StructureList.Count > 1)
            {
                if(stateData.Level < StructureList.Count && stateData.Level > 0)
                {
                    stateData.currentState = StructureState.UPGRADABLE;
                    SaveState();
                }
            }
        }
    }

    /// <summary>
    /// Acts only from UNSEALABLE. The state is saved as BUILDABLE before the animation starts, so
    /// the change is kept even if the coroutine stops early. In any other state EndCallback runs at
    /// once with no animation.
    /// </summary>
    public void Unseal(System.Action EndCallback, bool ShowUIOnFinish = true)
    {
        if(stateData.currentState == StructureState.UNSEALABLE)
        {
            stateData.currentState = StructureState.BUILDABLE;
            SaveState();
            StartCoroutine(UnsealAni(EndCallback, ShowUIOnFinish));
        }
        else
        {
            EndCallback?.Invoke();
        }
    }

    IEnumerator UnsealAni(System.Action EndCallback, bool ShowUIOnFinish = true)
    {
        Singleton<UIController>.Instance.HideMainUI();
        Singleton<UIController>.Instance.HideMenuBar();

        Singleton<LobbyManager>.Instance.StructureClickable = false;
        Singleton<LobbyManager>.Instance.SetVisibleAllStructureNameTags(false);
        Singleton<LobbyManager>.Instance.SetMainCameraPosition(unsealEvent.transform);
        // First zoom over 0.5 s, then after a 1 s wait a slightly deeper zoom over 2.5 s while the
        // unseal effect plays.
        Singleton<LobbyManager>.Instance.Zoom(null, OnAddZoomLevel, 0.5f);
        Singleton<DungeonNPCManager>.Instance.HideAllPets();

        yield return new WaitForSeconds(1f);

        Singleton<LobbyManager>.Instance.Zoom(null, OnAddZoomLevel - 0.2f, 2.5f, false);

        // Event 0 from the unseal effect marks the moment the visuals switch; because the state is
        // already BUILDABLE, SetState here hides the seal.
        unsealEvent.Play(null, (x) =>
        {
            switch(x)
            {
                case 0:
                    SetState();
                    break;
            }
        });

        // Waits frame by frame until the effect reports that it has finished.
        while (unsealEvent.IsPlaying)
        {
            yield return null;
        }

        // When ShowUIOnFinish is false, the UI, camera, pets, name tags and clicking all stay
        // hidden or locked, and only EndCallback runs.
        if (ShowUIOnFinish)
        {
            yield return new WaitForSeconds(0.5f);

            Singleton<UIController>.Instance.ShowMainUI();
            Singleton<UIController>.Instance.ShowMenuBar();
            Singleton<DungeonNPCManager>.Instance.ShowAllPets();
            Singleton<UI_MainMenuController>.Instance.Show();
            Singleton<LobbyManager>.Instance.ResetCameraTarget();
            Singleton<LobbyManager>.Instance.ResetZoom();
            Singleton<LobbyManager>.Instance.SetVisibleAllStructureNameTags(true);
            Singleton<LobbyManager>.Instance.StructureClickable = true;
        }

        Debug.Log($"{System.DateTime.Now.ToLongTimeString()} 봉인해제 종료");

        EndCallback?.Invoke();
    }

    /// <summary>
    /// Always sets Level to 1 and compares it with UpgradeSteps from the database entry. A one-step
    /// structure goes straight to UPGRADE_MAX; otherwise it becomes UPGRADABLE. Upgrade and
    /// LoadState compare Level with the child count instead. The state is saved before the
    /// animation starts.
    /// </summary>
    public void Build(System.Action EndCallback)
    {
        stateData.Level = 1;

        if (stateData.Level == GameDatabase<DungeonStructureData, DungeonStructureManager>.Instance.GetObject(StructureId).UpgradeSteps)
        {
            stateData.currentState = StructureState.UPGRADE_MAX;
        }
        else
        {
            stateData.currentState = StructureState.UPGRADABLE;
        }

        SaveState();

        StartCoroutine(BuildlAni(EndCallback));
    }

    /// <summary>
    /// Shared by Build and Upgrade. It locks clicks, focuses and zooms on BuildEffectRoot, shakes
    /// the world and plays every child particle system for 3 s. Then it shows the new level's
    /// visual and stops the particles, and after 2 more seconds restores the UI, camera, name tags,
    /// pets and clicking before EndCallback.
    /// </summary>
    IEnumerator BuildlAni(System.Action EndCallback)
    {
        Debug.Log($"{System.DateTime.Now.ToLongTimeString()} 건설 시작");
        Singleton<UIController>.Instance.HideMainUI();
        Singleton<UIController>.Instance.HideMenuBar();

        Singleton<LobbyManager>.Instance.StructureClickable = false;
        Singleton<LobbyManager>.Instance.SetVisibleAllStructureNameTags(false);
        Singleton<LobbyManager>.Instance.SetMainCameraPosition(BuildEffectRoot);
        Singleton<LobbyManager>.Instance.Zoom(null, OnAddZoomLevel, 0.5f);
        Singleton<DungeonNPCManager>.Instance.HideAllPets();

        yield return new WaitForSeconds(0.5f);

        Singleton<LobbyManager>.Instance.Zoom(null, OnAddZoomLevel - 0.2f, 2.5f, false);

        Singleton<LobbyManager>.Instance.WorldShaker.Shake("StructureBuildShake");
        BuildEffectRoot.gameObject.SetActive(true);
        Singleton<AudioManager>.Instance.PlaySFX(SFX.BUILD_SFX);
        foreach (ParticleSystem ps in BuildEffectRoot.GetComponentsInChildren<ParticleSystem>())
        {
            ps.Play();
        }

        yield return new WaitForSeconds(3f);
        // Runs before SetState, which calls SetStructureObject again after it toggles the parent
        // objects.
        SetStructureObject();

        SetState();
        foreach (ParticleSystem ps in BuildEffectRoot.GetComponentsInChildren<ParticleSystem>())
        {
            ps.Stop();
        }

        yield return new WaitForSeconds(2f);
        BuildEffectRoot.gameObject.SetActive(false);
        Singleton<UIController>.Instance.RestoreHidedUI();
        Singleton<UI_MainMenuController>.Instance.Show();

        Singleton<LobbyManager>.Instance.ResetCameraTarget();
        Singleton<LobbyManager>.Instance.ResetZoom();
        Singleton<LobbyManager>.Instance.SetVisibleAllStructureNameTags(true);
        Singleton<DungeonNPCManager>.Instance.ShowAllPets();
        Singleton<LobbyManager>.Instance.StructureClickable = true;
        Singleton<UIController>.Instance.ShowMainUI();
        Singleton<UIController>.Instance.ShowMenuBar();

        EndCallback?.Invoke();
    }

    /// <summary>
    /// Level goes up only while it is below StructureList.Count, and reaching the count sets
    /// UPGRADE_MAX; e.g. with 3 children, Level 2 becomes 3 and UPGRADE_MAX. Below the count the
    /// state stays as it was.
    /// </summary>
    public void Upgrade(System.Action EndCallback)
    {
        if (stateData.Level < StructureList.Count)
        {
            stateData.Level++;
        }

        if (stateData.Level == StructureList.Count)
        {
            stateData.currentState = StructureState.UPGRADE_MAX;
        }

        SaveState();
        StartCoroutine(BuildlAni(EndCallback));
    }

    /// <summary>
    /// Turns on only the child at Level-1; Level 0 leaves every child off, and Level 2 shows child
    /// 1.
    /// </summary>
    public void SetStructureObject()
    {
        for(int i = 0; i < StructureList.Count; i++)
        {
            StructureList[i].SetActive(i == (stateData.Level - 1));
        }
    }

    /// <summary>
    /// Ignored while LobbyManager.StructureClickable is false, which the animations set while they
    /// play. States whose enum value is at least BUILDABLE open the configured UI pair and invoke
    /// OnClickWhenStructureActivated; the sealed states open the info dialog instead.
    /// </summary>
    public virtual void OnClick()
    {
        if (!Singleton<LobbyManager>.Instance.StructureClickable)
        {
            Debug.Log("던전 건물 클릭 금지되어있음!");
            return;
        }

        Debug.Log("던전 건물 클릭");

        if (stateData.currentState >= StructureState.BUILDABLE)
        {
            //주어진 행동을 진행
            if (OnClickRunPair != null)
            {
                Singleton<UIController>.Instance.AddUI(OnClickRunPair);
            }
            OnClickWhenStructureActivated.Invoke();
        }
        else
        {
            //Dialog를 보여줌
            Singleton<UI_DungeonStructureInfoDialog>.Instance.Setup(this).Show();
        }
    }
}
