/*
 * Serializable settings with a fixed Key name and a default stadium string.
 */
using System;

namespace LorriTra
{
	[Serializable]
	public class OfflineTrainingConfiguration
	{
		public const string Key = "TrainingOffline";
		public string stadium = "Stade01";

	}
}
