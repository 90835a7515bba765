using Xunit;

// The engine stand-in, the data path and the game's singletons are process-wide: test classes run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
