// The Unity stand-in keeps global state (live objects, SystemScene.sys): tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
