using Xunit;

// The game and the engine stand-in keep static state: tests that touch it run one at a time.
[CollectionDefinition("game", DisableParallelization = true)]
public class GameCollection { }
