/*
 * Holds only empty Start and Update methods, so it adds no behaviour to its object.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;

public class UI_PlayerInfoButton : MonoBehaviour
{
    void Start()
    {
    }


    void Update()
    {
    }
   
}
