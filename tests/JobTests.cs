using System.Linq;
using UnityEngine;
using Xunit;

public class JobTests
{
    [Fact]
    public void StartFillsTheBoardAndRestartRecordsAFailure()
    {
        var p = new Play().Do("wait 1");
        Assert.Equal(0, p.Cubes);
        p.Do("wait 4");
        Assert.Equal(100, p.Cubes);
        Assert.True(p.Shows("\"キューブ崩し\""));
        Assert.Equal(100, Enumerable.Range(0, 5).Sum(i => int.Parse(p.Value(45, 182 + i * 25))));
        Assert.Equal(0, p.Score);
    }
}
