/*
 * Holds a test save record, a list of such records and a save key string, with no behaviour.
 */
using System.Collections.Generic;
using UnityEngine;

public class EasySaveTest : MonoBehaviour
{
    public TestSaveData data;
    public List<TestSaveData> dataList;
    public string SaveKey = "testSave";
}
