/*
 * A serializable struct of one long and one int, kept as plain public fields.
 */
using System;

[Serializable]
public struct AttendanceCheckData
{
    public long bLastcheck;
    public int AttendanceProccessDay;
}
