/*
 * Builds a help tree from lines of text under a root titled "ヘルプ". A line starting with "["
 * selects an existing node by title as the current parent. A tab-indented "[...]" line adds an
 * item under that parent. Any other line becomes, or extends, the body text of the parent's first
 * child. Lines before the first header must be headers, since there is no parent until one is
 * chosen. AddList flattens the tree into its body-text leaves.
 */
using UnityEngine;
using System.Collections.Generic;

public class HelpData
{
    public string text;
    public List<HelpData> children;
    public HelpData parent;

    public HelpData(string text)
    {
        this.text = text;
    }

    public static HelpData Create(string[] texts)
    {
        HelpData baseHelp = new HelpData("ヘルプ");

        baseHelp.children = new List<HelpData>();
        HelpData parentHelp = null;

        for (int i = 0; i < texts.Length; i++)
        {
            if( texts[ i ] == string.Empty  ) continue;

           if (texts[i][0] == '\t')
            {
                int index = texts[i].IndexOf('[');
                int close = texts[i].IndexOf(']');
                // Takes the text between the first "[" and the first "]"; for example a tab
                // followed by "[Battle]" gives "Battle".
                string message = texts[i].Substring(index + 1, close - index - 1);
                HelpData help = new HelpData(message);
                help.parent = parentHelp;
                help.children = new List<HelpData>();
                parentHelp.children.Add(help);
            }
            else if (texts[i][0] == '[')
            {
                int index = texts[i].IndexOf('[');
                int close = texts[i].IndexOf(']');
                string title = texts[i].Substring(index + 1, close - index - 1);

                // Only nodes with a children list can match, that is the root and tab-created
                // items; an unknown title sets parentHelp to null.
                parentHelp = baseHelp.GetHelpData(title);
            }
            else
            {
                // Consecutive text lines join into one body node; for example "A" then "B" give
                // "A\nB".
                if (parentHelp.children.Count == 0)
                {
                    HelpData help = new HelpData(texts[i]);
                    help.parent = parentHelp;
                    parentHelp.children.Add(help);
                }
                else
                {
                    HelpData help = parentHelp.children[0];
                    help.text += "\n" + texts[i];
                }
            }
        }
        return baseHelp;
    }

    HelpData GetHelpData(string title)
    {
        // Searches depth first and the first match wins, so a repeated title resolves to the
        // earliest node.
        if (children != null)
        {
            if (text == title)
            {
                return this;
            }
            else
            {
                foreach (HelpData help in children)
                {
                    HelpData result = help.GetHelpData(title);
                    if (result != null) return result;
                }
            }
        }
        return null;
    }

    public void AddList(List<HelpData> list)
    {
        // Collects nodes without a children list, the body-text nodes, in depth-first order; an
        // item whose children list is empty adds nothing.
        if (children != null)
        {
            foreach( HelpData help in children )
            {
                help.AddList( list );
            }
        }
        else
        {
            list.Add( this );
        }
    }

    [System.Diagnostics.Conditional("DEBUG_ROM")]
    public void Dump()
    {
        if (children != null)
        {
            foreach (HelpData help in children)
            {

            }
        }
    }
}
