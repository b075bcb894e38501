using Xunit;

// Test classes that tick the engine stand-in or share its static state run one at a time.
[CollectionDefinition("Engine", DisableParallelization = true)]
public class EngineCollection
{
}
