using Xunit;

// Tests that use port 5095 or the registry must not run in parallel with each other.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
