/*
 * Serializable value pairing an episode id with a sub-stage id.
 */
using System;
using UnityEngine;
using Boomlagoon.JSON;

[System.Serializable]
public struct EpisodeSubStageClearData
{
    public int EpisodeId;
    public int SubId;

    public EpisodeSubStageClearData(int ep_id, int sub_id)
    {
        EpisodeId = ep_id;
        SubId = sub_id;
    }
}
