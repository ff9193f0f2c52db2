/*
 * Carries a text progress message and a completion percentage to event handlers; both are fixed
 * once by the constructor.
 */
using System;

namespace SolvaLin.Shared.Event_Arguments
{
	public class ProgressEventArgs : EventArgs
	{
		public string ProgressUpdate { get; }

		public int PercentageComplete { get; }

		public ProgressEventArgs(string progressUpdate, int percentageComplete)
		{
			ProgressUpdate = progressUpdate;
			PercentageComplete = percentageComplete;
		}
	}
}
