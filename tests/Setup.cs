using Xunit;

// The stand-in engine's state is global: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
