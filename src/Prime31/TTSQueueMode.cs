/*
 * Defines two queue modes, Flush and Add, with no behavior attached.
 */
namespace Prime31
{
	public enum TTSQueueMode
	{
		Flush,
		Add
	}
}
