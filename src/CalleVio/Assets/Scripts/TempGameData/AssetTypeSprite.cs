/*
 * Serializable pair that ties an AssetType value to a Sprite.
 */
using System;
using UnityEngine;

[Serializable]
public class AssetTypeSprite
{
    public AssetType type;
    public Sprite sprite;
}
