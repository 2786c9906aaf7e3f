namespace PeldaVex.ConfigView
{
    /// <summary>
    /// BaseName is the root of the embedded icon names, as in "PeldaVex.Icons.Meters.MC603.png".
    /// </summary>
    public static class Constants
    {
        public const string BaseName = "PeldaVex";
    }
}
