/*
 * Hooks a canvas-camera pair so that closing it clears the world map's area item selection;
 * opening it does nothing.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UI_DefenseModeManager : MonoBehaviour
{
    public UI_CanvasCameraPair pair;
    public WorldMap map;

    private void Awake()
    {
        pair = GetComponent<UI_CanvasCameraPair>();
        pair.OnAdded += OnPairAdded;
        pair.OnCloseEvent += OnClose;
    }

    void OnClose()
    {
        map.ClearAreaItemSelection();
    }

    void OnPairAdded()
    {
       
    }
}
