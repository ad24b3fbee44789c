using System.Linq;
using UnityEngine;
using Xunit;

public class ShowroomTests
{
    static float[] ProductX()
    {
        return new[] { "Chair", "Lamp", "Sofa" }.Select(name => Play.Get<Transform>(name).position.x).ToArray();
    }

    [Fact]
    public void P1_ProductCycleShowsOneProductWrapsAndQuits()
    {
        Play.Load("showroom");
        Play.Run("frames 1");
        Assert.Equal(new[] { 0f, 2000f, 2000f }, ProductX());

        Play.Run("call Products ProductCycle.PreviousProduct");
        Assert.Equal(new[] { 2000f, 2000f, 0f }, ProductX());
        Play.Run("call Products ProductCycle.NextProduct", "call Products ProductCycle.NextProduct");
        Assert.Equal(new[] { 2000f, 0f, 2000f }, ProductX());

        Play.Run("call Products ProductCycle.QuitApp", "frames 5");
        Assert.Equal(1, Time.frameCount);
    }
}
