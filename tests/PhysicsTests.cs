using TorvaLix;
using UnityEngine;
using Xunit;

public class PhysicsTests
{
    [Fact]
    public void Smoke()
    {
        Engine.Reset();
        Assert.Equal(270f, new Vector2(0, -1).Angle(), 3);
    }
}
