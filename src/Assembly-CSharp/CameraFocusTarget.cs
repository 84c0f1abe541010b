/*
 * Switches a ProCamera2D camera between a focus transform and the lobby's main target as a UI pair
 * opens and closes. Awake subscribes to the pair's OnAdded and OnCloseEvent and registers
 * ZoomTarget as a camera target. OnFocus gives ZoomTarget full influence and sets every other
 * target to zero; OnUnfocus does the same for LobbyManager.CameraMainTarget. Both set the
 * pixel-perfect zoom to 2.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Com.LuisPedroFonseca.ProCamera2D;

public class CameraFocusTarget : MonoBehaviour
{
    public UI_CanvasCameraPair pair;
    public ProCamera2D MainCamera;
    public Transform ZoomTarget;
    public float OnEpisodeSelectedZoomLevel = -1f;
    public float OnEpisodeSelectedZoomDuration = .5f;

    public Stack<float> camZoomValueStack = new Stack<float>();

    private void Awake()
    {
        pair.OnAdded += OnFocus;
        pair.OnCloseEvent += OnUnfocus;


        // Added with zero influence, so it has no effect until OnFocus raises it.
        MainCamera.AddCameraTarget(ZoomTarget, 0f, 0f, OnEpisodeSelectedZoomDuration);
    }

    private void OnFocus()
    {
        foreach (CameraTarget t in MainCamera.CameraTargets)
        {
            if (t.TargetTransform == ZoomTarget)
            {
                t.TargetInfluenceH = 1f;
                t.TargetInfluenceV = 1f;
            }
            else
            {
                t.TargetInfluenceH = 0f;
                t.TargetInfluenceV = 0f;
            }
        }

        MainCamera.GetComponent<ProCamera2DPixelPerfect>().Zoom = 2;
        // Pushed on each focus; nothing in this class pops it.
        camZoomValueStack.Push(OnEpisodeSelectedZoomLevel);
    }

    private void OnUnfocus()
    {
        foreach(CameraTarget t in MainCamera.CameraTargets)
        {
            if(t.TargetTransform == LobbyManager.Instance.CameraMainTarget)
            {
                t.TargetInfluenceH = 1f;
                t.TargetInfluenceV = 1f;
            }
            else
            {
                t.TargetInfluenceH = 0f;
                t.TargetInfluenceV = 0f;
            }
        }
        MainCamera.GetComponent<ProCamera2DPixelPerfect>().Zoom = 2;
    }
}
