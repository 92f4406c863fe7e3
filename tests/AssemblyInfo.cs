// The stand-in engine is one process-wide loop, so tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
