using Xunit;

namespace PeldaVex.Tests.AppStart
{
    /// <summary>Tests that set the app's static state (Forms, Caliburn, IoC, preferences, the chosen port) run alone.</summary>
    [CollectionDefinition("Forms", DisableParallelization = true)]
    public class FormsCollection
    {
    }
}
