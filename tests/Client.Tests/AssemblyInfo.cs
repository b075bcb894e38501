using Xunit;

// The engine stand-in is one process-wide player loop, as Unity's is: tests take turns on it.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
