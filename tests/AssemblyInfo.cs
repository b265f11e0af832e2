// The engine stand-in is one static world: the tests run one after another.
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
