/*
 * Holds one class with an empty public constructor and no other members.
 */
namespace unity_library
{
	public class PlaceholderMarker
	{
		public PlaceholderMarker()
		{
		}
	}
}
