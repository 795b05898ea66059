// The engine stand-in is global state (scenes, objects, time): tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
