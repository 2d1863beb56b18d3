using Xunit;

// The game keeps its state in statics (Initializer, the engine stand-in's scene): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
