/*
 * Builds square grids of AStarNode and checks AStar.FindPath's path list. The list runs from goal
 * back to start and is null when no route exists. One AStar instance is reused across searches.
 */
using System.Collections.Generic;
using Xunit;

// Route finding over map squares (AStar): costs of straight and diagonal steps, no route, and reuse.
public class PathTests
{
	/// <summary>
	/// Each node is Start()ed before links are added. Links are one-way list entries, so cutting a
	/// square means removing it from its neighbours' lists too.
	/// </summary>
	static AStarNode[,] Grid(int w, int h, bool diagonal)
	{
		var g = new AStarNode[w, h];
		for (int x = 0; x < w; x++)
			for (int y = 0; y < h; y++) { g[x, y] = new AStarNode { x = x, y = y }; g[x, y].Start(); }
		for (int x = 0; x < w; x++)
			for (int y = 0; y < h; y++)
				for (int dx = -1; dx <= 1; dx++)
					for (int dy = -1; dy <= 1; dy++)
					{
						int nx = x + dx, ny = y + dy;
						if ((dx == 0 && dy == 0) || nx < 0 || ny < 0 || nx >= w || ny >= h || (!diagonal && dx != 0 && dy != 0)) continue;
						g[x, y].connections.Add(g[nx, ny]);
					}
		return g;
	}

	[Fact]
	public void PathRunsFromGoalBackToStartTakingDiagonalsWhenShorter()
	{
		var g = Grid(4, 4, true);
		var a = new AStar();
		a.FindPath(g[0, 0], g[3, 3]);
		// Three diagonal steps: (0,0), (1,1), (2,2), (3,3).
		Assert.Equal(4, a.path.Count);
		Assert.Same(g[3, 3], a.path[0]);
		Assert.Same(g[0, 0], a.path[3]);
		a.FindPath(g[0, 0], g[3, 0]);
		Assert.Equal(4, a.path.Count);
		Assert.All(a.path, n => Assert.Equal(0, n.y));
	}

	[Fact]
	public void WallForcesADetourAndNoRouteGivesNull()
	{
		var g = Grid(3, 3, false);
		// Blocking (1,0) and (1,1) leaves the route (0,0), (0,1), (0,2), (1,2), (2,2), (2,1),
		// (2,0): 7 nodes.
		foreach (var n in new[] { g[1, 0], g[1, 1] })
		{
			foreach (var m in n.connections) m.connections.Remove(n);
			n.connections.Clear();
		}
		var a = new AStar();
		a.FindPath(g[0, 0], g[2, 0]);
		Assert.Equal(7, a.path.Count);
		// Cutting (1,2) splits the grid, so the search to (2,0) gives null, while (0,2) is still
		// reached in 3 nodes.
		g[1, 2].connections.Clear();
		g[0, 2].connections.Remove(g[1, 2]);
		g[2, 2].connections.Remove(g[1, 2]);
		a.FindPath(g[0, 0], g[2, 0]);
		Assert.Null(a.path);
		a.FindPath(g[0, 0], g[0, 2]);
		Assert.Equal(3, a.path.Count);
	}
}
