using Xunit;

// Several jobs keep static state (message histories, dynamic config, perf log, reload interval),
// so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
