using Xunit;

// The programs keep their state in static fields and files beside the exe: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
