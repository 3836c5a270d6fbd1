/*
 * Holds statistics for the current session: CompletedGameCount is a plain field that starts at
 * zero for each new instance, while both flags read and write SettingsManager directly, with
 * IsFirstGameRun defaulting to true until it is written.
 */
using UnityEngine;

namespace Assets.Scripts.Shared.Statistics
{
	public class StatisticsData : ScriptableObject
	{
		public int CompletedGameCount;

		public bool IsFirstGameRun
        {
            get
            {
                return SettingsManager.GetBoolean(SettingsManager.IsFirstGameRun, true);
            }
            set
            {
                SettingsManager.SetBoolean(SettingsManager.IsFirstGameRun, value);
            }
        }

        public bool IsEmbededPackageOpen
        {
            get
            {
                return SettingsManager.GetBoolean(SettingsManager.IsEmbededPackageOpen, false);
            }
            set
            {
                SettingsManager.SetBoolean(SettingsManager.IsEmbededPackageOpen, value);
            }
        }
	}

}
