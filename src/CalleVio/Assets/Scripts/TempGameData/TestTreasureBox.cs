/*
 * Open logs the reward and grants PieceCount block pieces of monster TargetMonsterId through the
 * BlockMonsterListDM singleton.
 */
using UnityEngine;

public class TestTreasureBox : MonoBehaviour
{
    public int TargetMonsterId;
    public int PieceCount;

    public void Open()
    {
        Debug.Log("Monster Id = " + TargetMonsterId + " Piece "+PieceCount+"개 획득!");
        Singleton<BlockMonsterListDM>.Instance.AddMonsterBlockPiece(TargetMonsterId, PieceCount);
    }
}
