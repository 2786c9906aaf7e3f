/*
 * Log settings; ActivityLog takes the class name LogView as a folder name beneath Path.
 */
namespace PeldaVex.Common
{
	public class LogView : IActivityLogSettings
	{
		public string Path { get; set; } = "";
	}
}
