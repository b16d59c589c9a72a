/*
 * Picks one of four UV sets, First to Fourth as 0 to 3.
 */
namespace Caffeine.Runtime.Paint
{
	public enum UVCoord
	{
		First,
		Second,
		Third,
		Fourth,
	}
}
