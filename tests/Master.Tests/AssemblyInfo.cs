using Xunit;

// The managers are process-wide singletons wired to each other: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
