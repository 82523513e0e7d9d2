using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A* 経路探索. Searches the graph of AStarNode connections that NavigationManager builds over
/// the map squares; a straight step costs 1 and a diagonal one √2. path holds the route from the
/// goal (index 0) back to the start (last index), or null when there is none.
/// </summary>
public class AStar
{
	static readonly float Diagonal = Mathf.Sqrt(2f);

	public List<AStarNode> path;

	public void FindPath(AStarNode start, AStarNode end)
	{
		path = null;
		var open = new List<AStarNode>();
		var visited = new List<AStarNode>();

		start.Reset();
		start.cost = 0f;
		start.estimate = Heuristic(start, end);
		start.isOpen = true;
		open.Add(start);
		visited.Add(start);

		while (open.Count > 0)
		{
			// The open node with the lowest cost plus estimate goes next; the first one wins a tie.
			AStarNode current = open[0];
			foreach (var node in open)
			{
				if (node.cost + node.estimate < current.cost + current.estimate)
				{
					current = node;
				}
			}
			if (current == end)
			{
				path = new List<AStarNode>();
				for (AStarNode node = end; node != null; node = node.parent)
				{
					path.Add(node);
				}
				break;
			}
			open.Remove(current);
			current.isOpen = false;
			current.isClosed = true;

			foreach (var next in current.connections)
			{
				if (next == current)
				{
					continue;
				}
				if (!visited.Contains(next))
				{
					next.Reset();
					visited.Add(next);
				}
				if (next.isClosed)
				{
					continue;
				}
				float cost = current.cost + ((next.x != current.x && next.y != current.y) ? Diagonal : 1f);
				if (next.isOpen && cost >= next.cost)
				{
					continue;
				}
				next.parent = current;
				next.cost = cost;
				next.estimate = Heuristic(next, end);
				if (!next.isOpen)
				{
					next.isOpen = true;
					open.Add(next);
				}
			}
		}

		// Search state is cleared so the nodes are ready for the next search.
		foreach (var node in visited)
		{
			node.isOpen = false;
			node.isClosed = false;
		}
	}

	static float Heuristic(AStarNode a, AStarNode b)
	{
		// The octile distance never overestimates on a grid with diagonal steps.
		int dx = System.Math.Abs(a.x - b.x);
		int dy = System.Math.Abs(a.y - b.y);
		return Mathf.Max(dx, dy) + (Diagonal - 1f) * Mathf.Min(dx, dy);
	}
}
