using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Cell animation of a character or effect sheet, read from its ".ca" text. Each action is a
/// named clip (optionally for one facing) made of layers; a layer is a run of leaves, each shown
/// for a number of frames. A leaf names the sheet cell c and places it with offset t, scale s,
/// rotation r (degrees) and a colour. The text has one entry a line; words are split on blanks,
/// and blank lines and lines starting with '#' are skipped:
///   action NAME [dir ANGLE|Down|Right|Up|Left] [repeat|once]
///   layer ORDER [texture ID] [hit FRAME]
///   leaf FRAMES CX CY [TX TY [SX SY [R [RED GREEN BLUE ALPHA]]]]
/// ANGLE is a Dir16 value (a full turn is 65536); colours run 0 to 1. An action without dir fits
/// every facing, and one without repeat plays once.
/// </summary>
[System.Serializable]
public class CharaAnim2
{
	public int id;
	public List<Action> actions = new List<Action>();

	[System.Serializable]
	public class Action
	{
		public enum Wrap
		{
			Repeat,
			Once,
		}

		public string name = string.Empty;
		public Wrap wrap = Wrap.Once;
		// Dir16 の角度、-1 は全方向
		public int dir = -1;
		public List<Layer> layers = new List<Layer>();

		public int GetTotalFrame()
		{
			int total = 0;
			foreach (var layer in layers)
			{
				total = Mathf.Max(total, layer.GetTotalFrame());
			}
			return total;
		}

		/// <summary>
		/// The layer with the given order, or null when the action has none.
		/// </summary>
		public Layer GetLayerByOrder(int order)
		{
			return layers.Find(layer => layer.order == order);
		}
	}

	[System.Serializable]
	public class Layer
	{
		public int order;
		// サブレイヤーの画像（エフェクトID）
		public int textureId;
		// 攻撃がヒットするフレーム、-1 は無し
		public int hitFrame = -1;
		public List<Leaf> leaves = new List<Leaf>();

		public int GetTotalFrame()
		{
			int total = 0;
			foreach (var leaf in leaves)
			{
				total += leaf.frame;
			}
			return total;
		}

		public int GetHitFrame()
		{
			return hitFrame;
		}

		/// <summary>
		/// The leaf shown on the frame. Repeat loops over the layer's length; Once holds the last
		/// leaf after the end. Example: leaves of 2 and 3 frames give the second leaf on frames 2 to
		/// 4, and with Repeat the first again on frame 5.
		/// </summary>
		public Leaf GetLeaf(Action.Wrap wrap, int frame)
		{
			int total = GetTotalFrame();
			if (total <= 0)
			{
				return (leaves.Count > 0) ? leaves[0] : Leaf.empty;
			}
			if (wrap == Action.Wrap.Repeat)
			{
				frame = ((frame % total) + total) % total;
			}
			else
			{
				frame = Mathf.Clamp(frame, 0, total - 1);
			}
			foreach (var leaf in leaves)
			{
				if (frame < leaf.frame)
				{
					return leaf;
				}
				frame -= leaf.frame;
			}
			return leaves[leaves.Count - 1];
		}
	}

	[System.Serializable]
	public class Leaf
	{
		public static readonly Leaf empty = new Leaf();

		// 表示フレーム数
		public int frame = 1;
		public Vector2 c;
		public Vector2 t;
		public Vector2 s = new Vector2(1f, 1f);
		public float r;
		public Color color = new Color(1f, 1f, 1f, 1f);
	}

	public static CharaAnim2 ImportChara(string text, int id)
	{
		return Import(text, id);
	}

	public static CharaAnim2 ImportEffect(string text, int id)
	{
		return Import(text, id);
	}

	public static CharaAnim2 ImportMapEffect(string text, int id)
	{
		return Import(text, id);
	}

	/// <summary>
	/// Null text, as from a failed load, gives null. Lines that do not read are skipped with a
	/// warning.
	/// </summary>
	static CharaAnim2 Import(string text, int id)
	{
		if (text == null)
		{
			return null;
		}
		var anim = new CharaAnim2();
		anim.id = id;
		Action action = null;
		Layer layer = null;
		string[] lines = text.Split('\n');
		for (int i = 0; i < lines.Length; i++)
		{
			string[] words = lines[i].Split(new char[] { ' ', '\t', '\r' }, System.StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#"))
			{
				continue;
			}
			bool ok = false;
			switch (words[0].ToLower())
			{
			case "action":
				action = ReadAction(words);
				layer = null;
				if (action != null)
				{
					anim.actions.Add(action);
					ok = true;
				}
				break;
			case "layer":
				layer = (action != null) ? ReadLayer(words) : null;
				if (layer != null)
				{
					action.layers.Add(layer);
					ok = true;
				}
				break;
			case "leaf":
				Leaf leaf = (layer != null) ? ReadLeaf(words) : null;
				if (leaf != null)
				{
					layer.leaves.Add(leaf);
					ok = true;
				}
				break;
			}
			if (!ok)
			{
				Debug.LogWarning(string.Format("CharaAnim2 {0}: line {1} skipped: {2}", id, i + 1, lines[i]));
			}
		}
		return anim;
	}

	static Action ReadAction(string[] words)
	{
		if (words.Length < 2)
		{
			return null;
		}
		var action = new Action();
		action.name = words[1];
		for (int i = 2; i < words.Length; i++)
		{
			switch (words[i].ToLower())
			{
			case "repeat":
				action.wrap = Action.Wrap.Repeat;
				break;
			case "once":
				action.wrap = Action.Wrap.Once;
				break;
			case "dir":
				if (i + 1 >= words.Length)
				{
					return null;
				}
				i++;
				Dir16 named;
				if (int.TryParse(words[i], out action.dir))
				{
					action.dir &= 0xffff;
				}
				else if (System.Enum.TryParse<Dir16>(words[i], true, out named))
				{
					action.dir = (int)named;
				}
				else
				{
					return null;
				}
				break;
			default:
				return null;
			}
		}
		return action;
	}

	static Layer ReadLayer(string[] words)
	{
		var layer = new Layer();
		if (words.Length < 2 || !int.TryParse(words[1], out layer.order))
		{
			return null;
		}
		for (int i = 2; i + 1 < words.Length; i += 2)
		{
			switch (words[i].ToLower())
			{
			case "texture":
				if (!int.TryParse(words[i + 1], out layer.textureId))
				{
					return null;
				}
				break;
			case "hit":
				if (!int.TryParse(words[i + 1], out layer.hitFrame))
				{
					return null;
				}
				break;
			default:
				return null;
			}
		}
		// A key without its value is an error.
		if (words.Length % 2 != 0)
		{
			return null;
		}
		return layer;
	}

	static Leaf ReadLeaf(string[] words)
	{
		// leaf FRAMES CX CY [TX TY [SX SY [R [RED GREEN BLUE ALPHA]]]]
		var v = new float[words.Length - 1];
		for (int i = 1; i < words.Length; i++)
		{
			if (!float.TryParse(words[i], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v[i - 1]))
			{
				return null;
			}
		}
		if (v.Length < 3 || v.Length > 12)
		{
			return null;
		}
		var leaf = new Leaf();
		leaf.frame = Mathf.Max(0, (int)v[0]);
		leaf.c = new Vector2(v[1], v[2]);
		if (v.Length >= 5)
		{
			leaf.t = new Vector2(v[3], v[4]);
		}
		if (v.Length >= 7)
		{
			leaf.s = new Vector2(v[5], v[6]);
		}
		if (v.Length >= 8)
		{
			leaf.r = v[7];
		}
		if (v.Length >= 12)
		{
			leaf.color = new Color(v[8], v[9], v[10], v[11]);
		}
		return leaf;
	}

	public Action GetAction(string name, Dir16 dir)
	{
		int deltaDir = 0;
		return GetAction(name, dir, ref deltaDir);
	}

	/// <summary>
	/// The action of the name whose facing is nearest dir; deltaDir gets how far off it is, in
	/// Dir16 units up to half a turn (32768). An action for every facing is off by 0. Null when no
	/// action has the name, and deltaDir is then left as it was.
	/// </summary>
	public Action GetAction(string name, Dir16 dir, ref int deltaDir)
	{
		Action best = null;
		int bestDelta = int.MaxValue;
		foreach (var action in actions)
		{
			if (action.name != name)
			{
				continue;
			}
			int delta = 0;
			if (action.dir >= 0)
			{
				delta = ((int)dir - action.dir) & 0xffff;
				if (delta > 0x8000)
				{
					delta = 0x10000 - delta;
				}
			}
			if (delta < bestDelta)
			{
				best = action;
				bestDelta = delta;
			}
		}
		if (best != null)
		{
			deltaDir = bestDelta;
		}
		return best;
	}
}
