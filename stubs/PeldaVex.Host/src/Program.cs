// Stand-in for the Android head (003): the program's entry point.
namespace PeldaVex.Host
{
    public static class Program
    {
        public static void Main(string[] args)
        {
        }
    }
}
