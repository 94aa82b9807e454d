using Xunit;

// The stand-ins hold one board and one keyboard per process, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
