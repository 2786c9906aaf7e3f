/*
 * Holds one read-write path setting for the activity log.
 */
namespace PeldaVex.Common
{
    public interface IActivityLogSettings
    {
        string Path { get; set; }
    }
}
