using Xunit;

// Windows Forms and the shared temp folders: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
