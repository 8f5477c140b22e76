using Xunit;

// The UnityEngine stand-in and the ETModel framework hold global state: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
