// Stand-in for UnityEngine.UI's GraphicRaycaster, GridLayoutGroup and UnityEngine.RectTransformUtility: the raycaster
// answers with the object that the touch being handled aims at (when it lies under this canvas); the layout group
// holds its settings; screen points come from the Camera stand-in.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GraphicRaycaster : UIBehaviour
    {
        static EventSystem s_Probe;
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            var system = EventSystem.current != null ? EventSystem.current : (s_Probe ??= new EventSystem());
            var hits = new List<RaycastResult>();
            system.RaycastAll(eventData, hits);
            foreach (var hit in hits)
                if (hit.gameObject.transform.IsChildOf(transform)) resultAppendList.Add(hit);
        }
    }

    public class GridLayoutGroup : UIBehaviour
    {
        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
        public Vector2 spacing { get; set; }
    }
}

namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
            => cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);
    }
}
