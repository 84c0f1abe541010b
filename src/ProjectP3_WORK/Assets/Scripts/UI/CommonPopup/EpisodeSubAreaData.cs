/*
 * Serializable per-sub-area data: id, area name text id and background sprite.
 */
using System;
using UnityEngine;

[Serializable]
public class EpisodeSubAreaData
{
    public int EpisodeSubId;
    public string AreaNameTextId;
    public Sprite AreaBGSprite;
}
