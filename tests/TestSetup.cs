// Tests share the registry, the environment and the data folder, so they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
