using System.Collections.Generic;

/// <summary>
/// One map square for AStar: its position, chip, and the squares that can be reached from it in
/// one step.
/// </summary>
public class AStarNode
{
	public int x;
	public int y;
	public Map.Chip chip;
	public List<AStarNode> connections;

	// 探索用
	public AStarNode parent;
	public float cost;
	public float estimate;
	public bool isOpen;
	public bool isClosed;

	/// <summary>
	/// Empties the connections; call before linking the node.
	/// </summary>
	public void Start()
	{
		connections = new List<AStarNode>();
		Reset();
	}

	/// <summary>
	/// Clears the search state left by an earlier search.
	/// </summary>
	public void Reset()
	{
		parent = null;
		cost = 0f;
		estimate = 0f;
		isOpen = false;
		isClosed = false;
	}
}
