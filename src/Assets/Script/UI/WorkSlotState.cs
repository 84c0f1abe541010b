/// <summary>
/// States of a work slot, from LOCKED through SLOT_PURCHASABLE, EMPTY and BOX_INSERTED to FINISHED.
/// </summary>
public enum WorkSlotState
{
    LOCKED,
    SLOT_PURCHASABLE,
    EMPTY,
    BOX_INSERTED,
    FINISHED
}
