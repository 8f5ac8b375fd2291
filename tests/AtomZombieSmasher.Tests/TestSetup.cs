using Xunit;

// The tests share the game's static state (Assets, Constants, the screen manager, the GL matrices), so they run
// one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
