/*
 * Selects one colour channel, Red through Alpha as 0 to 3.
 */
namespace Caffeine.Runtime.Paint
{
	public enum ChannelType
	{
		Red,
		Green,
		Blue,
		Alpha,
	}
}
