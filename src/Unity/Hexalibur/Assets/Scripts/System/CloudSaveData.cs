/*
 * Serializable record of currencies, high score, build and progress values, pets and attendance
 * fields.
 */
using UnityEngine;

[System.Serializable]
public class HXCloudSaveData
{
    public int Golds;
    public int Gems;
    public int HighScore;

    public int BuildData;
    public int ProgressData;

    public int SelectedPetId;
    /// <summary>
    /// Holds two pet slots unless deserialized data replaces the array.
    /// </summary>
    public int[] OwnPets = new int[2];
    public string saveDate;
    public string attendanceCheckDate;
    public int attendanceProccessDay;
}
