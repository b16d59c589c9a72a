/*
 * Heatmap session states. Ended is 0 and is therefore the default, not Uninitialized.
 */
namespace Caffeine.Runtime.Heatmaps
{
	public enum SessionStatus
	{
		Ended,
		Initialized,
		Paused,
		Recording,
		Stopped,
		Uninitialized
	}
}
