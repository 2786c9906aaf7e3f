/*
 * An internal class with only an empty parameterless constructor.
 */
namespace PeldaVex.ConfigView
{
	class StandardDropdownViewModel
	{
		public StandardDropdownViewModel()
		{
			
		}
	}
}
