using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PathTests : EngineTest
{
    [Fact]
    public void GetPathTakesTheCheapestLinksAndIsNullWhenTheGoalIsNotLinked()
    {
        Node a = null, b = null, c = null, lone = null;
        Host.Build(() =>
        {
            a = Make("a", new Vector3(0, 0, 0)).AddComponent<Node>();
            b = Make("b", new Vector3(5, 0, 1)).AddComponent<Node>();
            c = Make("c", new Vector3(10, 0, 0)).AddComponent<Node>();
            lone = Make("lone", new Vector3(0, 0, 30)).AddComponent<Node>();
        });
        a.AddLink(c);
        a.AddLink(b);
        b.AddLink(c);
        Host.Frame();

        List<Node> path = AStarGraph.Instance.GetPath(new Vector3(-1, 0, 0), new Vector3(11, 0, 0));

        Assert.Equal(new[] { a, b, c }, path);
        Assert.Null(AStarGraph.Instance.GetPath(Vector3.zero, new Vector3(0, 0, 29)));
        Assert.StartsWith("Node ", a.name);
    }
}
