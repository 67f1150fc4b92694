using UnityEngine;
using Xunit;
using static Game;

/// <summary>One short test a job of the game, each started as the program starts it.</summary>
public class JobTests
{
    [Fact]
    public void StickWalksHer()
    {
        Load("tutorial");
        Run("LeftJoystickX=1 15");
        Assert.True(Find("Ingrid").transform.position.x > 0.45f);
        Assert.True(Triggered(Ingrid.Animator, "Right"));
    }
}
