/*
 * Serializable save record that holds the last time an energy refill was counted.
 */
using System;
[Serializable]
public class SD_ArcanaEnergy
{
	public DateTime LastEnergyCheckTime;

	public void InitTime()
	{
		if (Singleton<ServerTimeUtils>.Instance != null)
		{
			LastEnergyCheckTime = Singleton<ServerTimeUtils>.Instance.GetTime();
		}
	}

	public const string SaveKey = "KEY_SDARCANAENERGY";
}
