/// <summary>
/// Puzzle phases, from waiting through merging to end or game over.
/// </summary>
public enum PuzzleState
{
    WAITING,
    MERGING,
    MERGE_FINISHED,
    END,
    GAME_OVER
}
