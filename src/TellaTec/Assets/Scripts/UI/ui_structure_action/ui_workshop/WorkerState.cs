/// <summary>
/// Four states from NONE (zero, the default) to WAIT_FOR_OTHER.
/// </summary>
public enum WorkerState
{
    NONE,
    WORKING,
    FINISHED,
    WAIT_FOR_OTHER
}
