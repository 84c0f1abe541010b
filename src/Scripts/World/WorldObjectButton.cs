using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

[RequireComponent(typeof(Collider2D))]
public class WorldObjectButton : MonoBehaviour
{
    public UnityEvent OnClick;
    public bool Interactable = true;

    void Start()
    {
        
    }

    void OnMouseUpAsButton()
    {
        if (OnClick != null)
        {
            int PointerID = 0;

			#if UNITY_IPHONE
				// PointerID 가 모바일에서 잘못 들어가서 0번으로 고정
                PointerID = 0;
            #endif

            if(!EventSystem.current.IsPointerOverGameObject(PointerID) && Interactable)
            {
                Debug.Log("WorldObject Button Invoke");
			    OnClick.Invoke();
            }
        }
    }
}
