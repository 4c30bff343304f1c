using System;
using UnityEngine.StandIn;
using Xunit;

// The game's tests share the one Unity host and the game's static state, so they run one at a
// time. Each starts from a clean host with the example's scenes registered, as the program does.
[CollectionDefinition("Game", DisableParallelization = true)]
public class GameCollection { }

[Collection("Game")]
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        Host.Reset(true);
        Scenes.Register();
    }

    public virtual void Dispose()
    {
        if (Global.SFS != null && Global.SFS.IsConnected) Global.SFS.Disconnect();
        Host.Reset(true);
    }

    // Steps frames until the condition holds; fails the test with the screen text otherwise.
    protected static void Until(Func<bool> condition, string what, float seconds = 15f)
    {
        Assert.True(Host.RunUntil(condition, seconds), what + "; screen: " + string.Join(" | ", Host.ScreenText));
    }
}
