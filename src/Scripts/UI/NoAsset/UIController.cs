/*
 * Manages a stack of UI_CanvasCameraPair screens, each registered by PairKey in Awake from the
 * pairs found in the scene. The pair flagged Default acts as the main UI, and it is shown again
 * whenever the stack empties. AddUI runs a coroutine that can fade the camera out and then hides
 * the previous top. It then shows the new pair at a depth one above the stack size and pushes it.
 * CloseUI pops the top, closes it (after a fade if it uses transitions) and reveals the next pair
 * or the main UI. Every push or pop raises OnPairStackChanged, and two flags track the fade state:
 * TransitionEntered, which the transitionsFx events keep, and OnTransition, which is set while a
 * close fade runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;

public class UIController : Singleton<UIController>
{
    public static int MinCameraDepth = -1;
    
    /// <summary>
    /// The first Default pair found in Awake; CloseAllUI, HideAllActiveUI and RestoreHidedUI
    /// dereference it without a null check.
    /// </summary>
    UI_CanvasCameraPair defaultUI;  
    public UI_TreeNode RootNode;

    public GameObject MainGameUI;
    public GameObject MenuBar;

    /// <summary>
    /// Every pair found at Awake, keyed by PairKey; Dictionary.Add throws on a duplicate key, so
    /// each pair needs a distinct key.
    /// </summary>
    Dictionary<string, UI_CanvasCameraPair> uiPairs = new Dictionary<string, UI_CanvasCameraPair>();
    /// <summary>
    /// Open pairs, with the frontmost on top; its count also gives the depth passed to Show.
    /// </summary>
    Stack<UI_CanvasCameraPair> uiStack = new Stack<UI_CanvasCameraPair>();
    public ProCamera2DTransitionsFX transitionsFx;
    public float transitionDuration = 0.5f;
    public Action OnPairStackChanged;
    /// <summary>
    /// True from an enter-started event until the next exit-started event, so TransitionEnter and
    /// TransitionExit only play when the state actually changes.
    /// </summary>
    bool TransitionEntered;
    /// <summary>
    /// True while ieTransitionUI runs; ClosingTransition then calls its callback at once instead of
    /// starting an overlapping fade.
    /// </summary>
    bool OnTransition;

    void Awake()
    {
        transitionsFx = FindObjectOfType<ProCamera2DTransitionsFX>();
        
        if(transitionsFx == null)
        {
            Debug.LogWarning("카메라 트랜지션 효과 오브젝트가 씬에 존재하지 않습니다.");            
        }
        else
        {
            // These handlers keep TransitionEntered in step with fades started anywhere, not only
            // from this class.
            transitionsFx.OnTransitionExitStarted += () => { TransitionEntered = false; };
            transitionsFx.OnTransitionEnterStarted += () => { TransitionEntered = true; };
        }

        // FindObjectsOfType returns active objects only, so pairs that are inactive at this point
        // are never registered.
        var temp = FindObjectsOfType<UI_CanvasCameraPair>();

        foreach(var ui in temp)
        {
            uiPairs.Add(ui.PairKey, ui);            
            // If several pairs are flagged Default, the search order decides which one becomes the
            // main UI.
            if(ui.Default && defaultUI == null)
            {
                defaultUI = ui;
            }
        }
    }

    /// <summary>
    /// Start runs after every Awake, so all pairs are registered before the non-default ones are
    /// closed here.
    /// </summary>
    protected override void Start() 
    {
        base.Start();

        foreach(var p in uiPairs)
        {
            if(p.Value.Default) continue;
            p.Value.Close();
        }
    }
    
    /// <summary>
    /// Returns null for an unknown key; callers such as AddUIEvent check for that.
    /// </summary>
    public UI_CanvasCameraPair FindUI(string pairKey)
    {
        if(uiPairs.ContainsKey(pairKey))
        {
            return uiPairs[pairKey];
        }

        return null;
    }

    /// <summary>
    /// An unknown key yields null, which is never pushed, so the result is false.
    /// </summary>
    public bool Contains(string pairKey)
    {
        return uiStack.Contains(FindUI(pairKey)); 
    }

    public int GetActiveUICount()
    {
        return uiStack.Count;
    }

    /// <summary>
    /// CloseUI pops at once, but AddUI only starts a coroutine. For example, the stack [A,B] with
    /// ChangeUI("C") becomes [A] now and [A,C] once the coroutine pushes C. On an empty stack it
    /// only adds.
    /// </summary>
    public void ChangeUI(string pairKey)
    {
        CloseUI();
        AddUI(pairKey);
    }

    public void ChangeUI(UI_CanvasCameraPair pair)
    {
        ChangeUI(pair.PairKey);
    }

    // 현재 페어의 On Add 시 대기 시간을 여기에 적용해준다.
    IEnumerator AddUIEvent(string pairKey)
    {
        var ui = FindUI(pairKey);
        
        if(ui != null)
        {         
            // A fade-out plays only when a different pair is on top. The wait lets the swap happen
            // behind the fade, and it is still taken even if TransitionExit skips because no fade
            // had entered.
            if(ui.UseTransition && transitionsFx != null && Peek() != null && Peek() != ui)
            {
                TransitionExit();
                yield return new WaitForSeconds(transitionsFx.DurationExit);
            }

            // Re-adding a pair already in the stack, even one below the top, leaves the order
            // unchanged, but the enter fade below can still run.
            if(uiStack.Contains(ui) == false)
            {          
                print("캔버스 스택 추가 : " + pairKey);
                // A modal dialog keeps the screen under it visible; any other pair hides the
                // previous top if that pair asks to be hidden.
                if(uiStack.Count > 0 && uiStack.Peek().HideOnOtherPairAdded)
                {
                    if(ui.IsModalDialog == false)
                        uiStack.Peek().Hide();
                }
                
                // Depth is taken before the push, so the first pair gets 1 and the second gets 2.
                ui.Show(GetActiveUICount() + 1);
                
                uiStack.Push(ui);
                ui.OnCanCamAdded();

                // A pair whose camera carries an enabled AudioListener counts as full screen, so
                // the main UI and menu bar are hidden.
                if(ui.PairCamera.GetComponent<AudioListener>() != null)
                {                    
                    if(ui.PairCamera.GetComponent<AudioListener>().enabled)
                    {
                        HideMainUI();
                    }
                }

                if(OnPairStackChanged != null)
                {
                    OnPairStackChanged.Invoke();
                }
            }

            // TransitionEnter checks the flag itself as well; this fades back in after the exit
            // started above.
            if(ui.UseTransition && !TransitionEntered)
            {
                TransitionEnter();
            }            
        }
        else
        {
            Debug.LogWarning("UIPair 키를 찾을 수 없습니다 : " + pairKey);
        }
    }

    public void AddUI(string pairKey)
    {
        StartCoroutine(AddUIEvent(pairKey));
    }

    public void AddUI(UI_CanvasCameraPair pair)
    {
        AddUI(pair.PairKey);
    }

    public void SetGameUIVisible(bool _visible)
    {
        Debug.Log("Set Game UI Visible : " + _visible);

        if(MainGameUI != null)
        {
            MainGameUI.gameObject.SetActive(_visible);
        }

        if(MenuBar != null)
        {
            MenuBar.gameObject.SetActive(_visible);
        }
    }

    public UI_CanvasCameraPair Peek()
    {
        if(uiStack.Count > 0)
        {
            return uiStack.Peek();
        }
        return null;
    }

    /// <summary>
    /// Closes only when the given pair is on top; otherwise nothing happens.
    /// </summary>
    public void CloseUI(UI_CanvasCameraPair pairExist)
    {
        if(uiStack.Count > 0 && uiStack.Peek() == pairExist)
            CloseUI();
    }

    /// <summary>
    /// The pop and the reveal of the next screen happen at once, while a transitioned pair's Close
    /// is deferred until the screen is black.
    /// </summary>
    public void CloseUI()
    {        
        if(uiStack.Count > 0)
        {
            var ui = uiStack.Pop();
            if(ui.UseTransition)
            {
                ClosingTransition(() => ui.Close());
            }
            else
            {
                ui.Close();
            }

            if(uiStack.Count == 0)
            {            
                ShowMainUI();
            }
            else
            {
                uiStack.Peek().Show();
            }

            if(OnPairStackChanged != null)
            {
                OnPairStackChanged.Invoke();
            }
        }
    }

    /// <summary>
    /// Runs the callback at once when a fade is already running or there is no transitionsFx;
    /// otherwise it defers the callback to the dark point of a full fade.
    /// </summary>
    public void ClosingTransition(Action OnTransitionExit)
    {
        if(OnTransition)
        {
            OnTransitionExit();
            return;
        }

        if (transitionsFx == null)
        {
            Debug.LogError("카메라 트랜지션 효과 오브젝트가 씬에 존재하지 않습니다.");
            OnTransitionExit();
            return;
        }

        StartCoroutine(ieTransitionUI(OnTransitionExit));
    }

    public void HideMenuBar()
    {
        if(MenuBar != null)
        {
            MenuBar.gameObject.SetActive(false);
        }
    }

    public void ShowMenuBar()
    {
        if(MenuBar != null)
        {
            Debug.Log("Show Menu Bar");
            MenuBar.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Fades out to black, waits DurationExit, runs the callback, fades in, and clears OnTransition
    /// only after DurationEnter.
    /// </summary>
    IEnumerator ieTransitionUI(Action OnTransitionExit = null)
    {
        OnTransition = true;
        
        transitionsFx.BackgroundColorExit = Color.black;
        transitionsFx.UpdateTransitionsColor();
        transitionsFx.TransitionExit();

        
        yield return new WaitForSeconds(transitionsFx.DurationExit);
            if(OnTransitionExit != null)
            {
            OnTransitionExit();
            }

        transitionsFx.BackgroundColorEnter = Color.black;
        transitionsFx.UpdateTransitionsColor();
        transitionsFx.TransitionEnter();

        
        yield return new WaitForSeconds(transitionsFx.DurationEnter);

        OnTransition = false;         
    }


    /// <summary>
    /// Skipped when a fade has already entered, so enter is not replayed.
    /// </summary>
    public void TransitionEnter()
    {                 
        if(transitionsFx != null && !TransitionEntered)
        {
            Debug.Log("UIContoller.Transition Enter");
            
            transitionsFx.BackgroundColorEnter = Color.black;
            transitionsFx.UpdateTransitionsColor();
            transitionsFx.TransitionEnter();
        }
    }

    /// <summary>
    /// Skipped unless a fade has entered, so exit never plays twice in a row.
    /// </summary>
    public void TransitionExit()
    {
        if(transitionsFx != null && TransitionEntered)
        {
            Debug.Log("UIContoller.Transition Exit!");

            transitionsFx.BackgroundColorExit = Color.black;
            transitionsFx.UpdateTransitionsColor();
            transitionsFx.TransitionExit();
        }
    }

    /// <summary>
    /// The exit shader is assigned on transitionsFx, so it also applies to later exits that do not
    /// set it.
    /// </summary>
    public void TransitionExit(TransitionsFXShaders transitionShader)
    {
        if(transitionsFx != null && TransitionEntered)
        {
            Debug.Log("UIContoller.Transition Exit by Shader " + transitionShader);

            transitionsFx.TransitionShaderExit = transitionShader;
            transitionsFx.BackgroundColorExit = Color.black;
            transitionsFx.UpdateTransitionsColor();
            transitionsFx.UpdateTransitionsShaders();
            transitionsFx.TransitionExit();
        }
    }

    /// <summary>
    /// The menu bar is hidden only when a default UI exists.
    /// </summary>
    public void HideMainUI()
    {

        Debug.Log("Hide Main UI");
        if(defaultUI != null)
        {
            defaultUI.Hide();
            if(MenuBar != null)
            {
                MenuBar.gameObject.SetActive(false);
            }
        }
        else
        {
            Debug.LogWarning("메인UI is NULL!!");
        }
    }

    /// <summary>
    /// The snapshot only fixes the number of pops, so three stacked pairs give three CloseUI calls.
    /// The last pop calls ShowMainUI, which acts on the default pair after its canvas was set here.
    /// </summary>
    public void CloseAllUI(bool hideMain = true)
    {
        Debug.Log("모든 메인 UI 닫기");
        defaultUI.PairCanvas.gameObject.SetActive(!hideMain);

        UI_CanvasCameraPair[] arrAll = uiStack.ToArray();
        for(int i=0;i<arrAll.Length;i++)
        {
            CloseUI();
        }
    }

    /// <summary>
    /// Only visibility changes and the stack is kept, so RestoreHidedUI can bring the same screens
    /// back.
    /// </summary>
    public void HideAllActiveUI(UI_CanvasCameraPair exception = null)
    {
        Debug.Log("HideAllActiveUI");

        defaultUI.PairCanvas.gameObject.SetActive(false);

        if(MenuBar != null)
        {
            MenuBar.gameObject.SetActive(false);
        }

        UI_CanvasCameraPair[] arrAll = uiStack.ToArray();
        
        for(int i = 0; i < arrAll.Length; i++)
        {           
            if (exception != null && exception == arrAll[i])
            {
                continue;
            }

            arrAll[i].Hide();
        }
    }

    /// <summary>
    /// Shows every stacked pair, including ones hidden earlier because a later pair was added.
    /// </summary>
    public void RestoreHidedUI()
    {
        defaultUI.PairCanvas.gameObject.SetActive(true);

        if(MenuBar != null)
        {
            MenuBar.gameObject.SetActive(true);
        }

        UI_CanvasCameraPair[] arrAll = uiStack.ToArray();
        for(int i=0;i<arrAll.Length;i++)
        {
            arrAll[i].Show();
        }
    }

    public void ShowMainUI()
    {
        Debug.LogWarning("Show Main UI");
        if(defaultUI != null)
        {
            defaultUI.Show();
            if(MenuBar != null)
            {
                MenuBar.gameObject.SetActive(true);
            }
        }
        else
        {
            Debug.LogWarning("메인UI is NULL!!");
        }
    }

    /// <summary>
    /// With an empty stack nothing happens. A top pair with a navigation bar delegates to that bar,
    /// and any other top pair is asked to close; IsCannotBack blocks both.
    /// </summary>
    public void BackButtonPressed()
    {
        // BackButton 여기서 처리
        if(uiStack.Count > 0)
        {
            var menuNaviBarCtr = uiStack.Peek().PairCanvas.gameObject.GetComponentInChildren<MenuNavigationBarController>();

            if(menuNaviBarCtr != null)
            {
                if(!uiStack.Peek().IsCannotBack)
                {
                    //closeEvent를 직접 실행하기 위해
                    menuNaviBarCtr.OnBackButtonPressed();
                }
            }
            else
            {
                if(uiStack.Count > 0 && !uiStack.Peek().IsCannotBack)
                {
                    RequestClose();
                }
            }
        }
    }

    /// <summary>
    /// The top pair's RequestClose decides whether it may close; it is popped only when that
    /// returns true.
    /// </summary>
    void RequestClose()
    {
        if(uiStack.Count > 0 && uiStack.Peek().RequestClose())
        {
            CloseUI();
        }
    }
}
