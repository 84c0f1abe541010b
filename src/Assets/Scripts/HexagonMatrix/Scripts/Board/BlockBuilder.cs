/*
 * Lays out a hexagonal board of UI blocks under a parent. For every cube coordinate in the
 * configured box whose parts sum to zero, it computes an offset-row position, instantiates the
 * prefab there and turns its pixel offsets into anchors so it scales with the parent. Block size
 * is scaled from the reference width and height fields to the current rect. Clear destroys every
 * spawned child.
 */
using UnityEngine;
using UnityEngine.UI;


public class BlockBuilder : MonoBehaviour
{

    public Transform SpawnParent;

    public GameObject hexagonBlockPrefab;
    public Vector3Int blockMaxCoordinate;
    public Vector3Int blockMinCoordinate;

    public float FHD_Width = 1080f;
    public float FHD_Height = 820f;
    public float spacing = 100f;

    public void Build()
    {
        var screenWidth = ((RectTransform)transform).rect.width;
        var screenHeight = ((RectTransform)transform).rect.height;

        var blockSizeX = ((RectTransform)hexagonBlockPrefab.transform).rect.width;
        var blockSizeY = ((RectTransform)hexagonBlockPrefab.transform).rect.height;

        var axC = Mathf.Abs(blockMaxCoordinate.x - blockMinCoordinate.x);
        // When the x span is odd, the whole board shifts left by half a block plus half the
        // spacing; this uses the unscaled prefab width because scaling happens afterwards.
        float oddOffset = axC % 2 == 0 ? 0 : blockSizeX / 2 + spacing / 2;

        blockSizeX = screenWidth / FHD_Width * blockSizeX;
        blockSizeY = screenHeight / FHD_Height * blockSizeY;

        for (int x = blockMinCoordinate.x; x <= blockMaxCoordinate.x; x++)
        {
            for (int y = blockMinCoordinate.y; y <= blockMaxCoordinate.y; y++)
            {
                for (int z = blockMinCoordinate.z; z <= blockMaxCoordinate.z; z++)
                {
                    // A cube triple describes a hex only when x+y+z is 0; every other triple in
                    // the box is skipped.
                    if (x + y + z == 0)
                    {
                        //vertical board
                        float posX = x + (z - (z & 1)) / 2;
                        float posY = -z;
                        // Rows are stacked at 95% of block height plus spacing, and posY = -z puts
                        // higher z rows lower on screen.
                        BuildObject(new Vector3(blockSizeX * posX + (Mathf.Abs(posY % 2) == 1 ? blockSizeX / 2 + spacing / 2 : 0) + spacing * posX - oddOffset, blockSizeY * posY * 0.95f + spacing * posY)
                                , new Vector3(x, y, z));
                    }
                }
            }
        }
        Debug.Log("Block Builder : All Blocks Built!");
    }

    /// <summary>
    /// 모든 블록 삭제
    /// </summary>
    public void Clear()
    {
        int origHexagonCount = SpawnParent.childCount;
        for (int i = 0; i < origHexagonCount; i++)
        {
            // Child 0 is destroyed each time because DestroyImmediate removes it at once and the
            // rest shift down; the count is read before the loop.
            DestroyImmediate(SpawnParent.GetChild(0).gameObject);
        }
        Debug.Log("Block Builder : All Blocks Cleared!");
    }

    //오브젝트 생성
    void BuildObject(Vector3 _position, Vector3 coordinate)
    {
        var go = Instantiate(hexagonBlockPrefab, _position, Quaternion.identity);
        go.transform.SetParent(SpawnParent, false);

        var block = go.GetComponent<HexagonBlock>();

        block.coordnates = coordinate;
        #region 사이즈 조정
        // The child count is read after parenting, so numbering starts at 1.
        go.name = hexagonBlockPrefab.name + "_" + SpawnParent.childCount;
        RectTransform rect = go.transform as RectTransform;
        RectTransform paranetRect = go.transform.parent as RectTransform;

        Vector2 bakMin = rect.anchorMin;      //anchor는 좌하단을 0,0 으로 해 우상단을 1,1로 하여 시작하는 좌표계
        Vector2 bakMax = rect.anchorMax;

        // Pixel offsets are folded into anchors as fractions of the parent size and then zeroed,
        // so the block keeps its rect but stretches with the parent.
        Vector2 newAnchorsMin = new Vector2(bakMin.x + rect.offsetMin.x / paranetRect.rect.width, bakMin.y + rect.offsetMin.y / paranetRect.rect.height);
        Vector2 newAnchorsMax = new Vector2(bakMax.x + rect.offsetMax.x / paranetRect.rect.width, bakMax.y + rect.offsetMax.y / paranetRect.rect.height);

        rect.anchorMin = newAnchorsMin;
        rect.anchorMax = newAnchorsMax;

        rect.offsetMax = rect.offsetMin = new Vector2(0, 0);
        #endregion
    }

    public Vector3Int AxialToCube(int col, int row)
    {
        var x = col;
        var y = row;
        var z = -x - y;

        // The computed third component is placed in y, giving (col, -col-row, row).
        return new Vector3Int(x, z, y);
    }
}
