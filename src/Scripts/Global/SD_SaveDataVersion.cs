/*
 * Serializable save-version record with a version string, a revision number and the last save
 * time.
 */
using System;
using UnityEngine;

[Serializable]
public class SaveDataVersion
{
    public string SaveDataVersionCode = "1.0.0";

    public int RevisionVersion;//긴급 패치 코드 예시 : 001
    public DateTime LastSaveTime;
    public SaveDataVersion()
    {
    }
}
