/*
 * Serializable holder of one float array, null until assigned or deserialized.
 */
using System;

[Serializable]
public class CoeffientByLevel
{
    public float[] Coefiient;
}
