/*
 * Log settings; ActivityLog takes the class name ConfigView as a folder name beneath Path.
 */
namespace PeldaVex.Common
{
	public class ConfigView : IActivityLogSettings
	{
		public string Path { get; set; } = "";
	}
}
