/*
 * Builds a tree of UI nodes, each with its own canvas/camera pair. FindNode checks this node and
 * then each leaf subtree depth-first in array order, returning the first node whose pair key
 * matches, or null.
 */
using UnityEngine;

[RequireComponent(typeof(UI_CanvasCameraPair))]
public class UI_TreeNode : MonoBehaviour
{
    private UI_CanvasCameraPair pair;

    //하위 UI 모음
    public UI_TreeNode[] Leaves;

    private void Awake()
    {
        pair = GetComponent<UI_CanvasCameraPair>();
    }

    public UI_CanvasCameraPair GetPair()
    {
        return pair;
    }

    //부모에서 값을 찾지 못하면 null을 반환함.
    public UI_TreeNode FindNode(string pairKey)
    {
        if (this.pair.PairKey == pairKey)
        {
            return this;
        }

        foreach (UI_TreeNode node in Leaves)
        {
            var found = node.FindNode(pairKey);
            if (found != null)
                return found;
        }

        return null;
    }
}
