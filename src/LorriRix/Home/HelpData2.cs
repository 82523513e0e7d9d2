/*
 * Stores help content as a two-level tree inside a ScriptableObject: a list of main directories,
 * each with a title, text, two flags and a list of sub directories that hold a title and text.
 * HomeHelpData2 edits the top list and offers fixed folder and name strings for locating the
 * asset, while HelpMainDirectory edits its own sub list. GetData, GetList and the Clone methods
 * return deep copies, so callers can edit them without touching the stored tree. GetDirectoryData
 * and HelpMainDirectory.GetList hand back the live objects.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LorriRix
{
    namespace Home
    {
        [System.Serializable]
        public class HomeHelpData2 : ScriptableObject
        {
            public HelpDirectoryWrapper2 m_wrapperData;


            public HomeHelpData2()
            {
                // A new asset starts with an empty list, so the editing methods can Add without a
                // null check.
                m_wrapperData = new HelpDirectoryWrapper2();
            }

            public static string GetDir()
            {
                return "HomeData/Help/";
            }

            public static string GetAssetDir()
            {
                return "Assets/Resources/HomeData/Help/";
            }

            public static string GetAssetBinDir()
            {
                return "Assets/ImportAssets/StringBin/";
            }

            public static string GetLocalTextureDir()
            {
                return "Assets/SourceResources/HelpTextures/";
            }

            public static string GetTextureDir()
            {
                return "Assets/ImportAssets/HelpTextures/";
            }


            public static string GetAssetName()
            {
                return "HomeHelpData2";
            }

            public static string GetAssetPath()
            {
                // Joins the two strings with no extension:
                // Assets/Resources/HomeData/Help/HomeHelpData2.
                return GetAssetDir() + GetAssetName();
            }

            public static string GetBinName()
            {
                return "StringBin/" + GetAssetName();
            }

            public static string GetTextFileName()
            {
                return "HelpData2";
            }

            public void AddDirectory()
            {
                m_wrapperData.m_mainDirectory.Add(new HelpMainDirectory());
            }

            public void AddDirectory(int insertIndex)
            {
                // insertIndex may equal Count to append; List.Insert throws for any index beyond
                // that.
                m_wrapperData.m_mainDirectory.Insert(insertIndex, new HelpMainDirectory());
            }

            public void AddDirectory(HelpMainDirectory item)
            {
                m_wrapperData.m_mainDirectory.Add(item);
            }

            public void CopyDirectory(int index, bool isInsertEnd)
            {
                HelpMainDirectory temp = new HelpMainDirectory();
                temp.Title = m_wrapperData.m_mainDirectory[index].Title + " (Clone)";
                temp.isSub = m_wrapperData.m_mainDirectory[index].isSub;
                temp.isText = m_wrapperData.m_mainDirectory[index].isText;
                temp.Text = m_wrapperData.m_mainDirectory[index].Text;
                // The copy gets a fresh sub list through SetList, so editing the clone's entries
                // leaves the source untouched.
                temp.SetList(m_wrapperData.m_mainDirectory[index].GetList());

                if (isInsertEnd)
                {
                    m_wrapperData.m_mainDirectory.Add(temp);
                }
                else
                {
                    // Inserting at index puts the clone before the source; for example, cloning
                    // index 2 of [A, B, C] gives [A, B, C (Clone), C].
                    m_wrapperData.m_mainDirectory.Insert(index, temp);
                }
            }


            public HelpMainDirectory GetData(int index)
            {
                // Returns a deep copy, so changes to the result do not reach m_wrapperData.
                return m_wrapperData.m_mainDirectory[index].Clone();
            }
            public List<HelpMainDirectory> GetList()
            {
                List<HelpMainDirectory> _list = new List<HelpMainDirectory>();
                foreach (HelpMainDirectory item in m_wrapperData.m_mainDirectory)
                {
                    // Each element is cloned, so callers can reorder or edit the returned list
                    // without affecting the asset.
                    _list.Add((HelpMainDirectory)item.Clone());
                }
                return _list;
            }
        }

        [System.Serializable]
        public class HelpDirectoryWrapper2
        {
            public List<HelpMainDirectory> m_mainDirectory = new List<HelpMainDirectory>();

            public HelpDirectoryWrapper2 Clone()
            {
                // MemberwiseClone copies the fields, then the list is replaced with per-item
                // clones so the two wrappers share no directory objects.
                HelpDirectoryWrapper2 retData = (HelpDirectoryWrapper2)this.MemberwiseClone();
                retData.m_mainDirectory = new List<HelpMainDirectory>();
                foreach (HelpMainDirectory item in m_mainDirectory)
                {
                    retData.m_mainDirectory.Add((HelpMainDirectory)item.Clone());
                }
                return retData;
            }
        }

        [System.Serializable]
        public class HelpDirectoryBase
        {
            public string m_title = "NoTitle";
            public string m_text = "NoText";


            public HelpDirectoryBase()
            {
                m_title = "NoTitle";
                m_text = "NoText";
            }

            public string Title
            {
                get { return m_title; }
                set { m_title = value; }
            }


            public string Text
            {
                get { return m_text; }
                set { m_text = value; }
            }
        }

        [System.Serializable]
        public class HelpMainDirectory : HelpDirectoryBase
        {
            public List<HelpSubDirectory> m_subDirectory;
            public bool m_isHelpText;
            /// <summary>
            /// m_isSub starts true and m_isHelpText false; isSub and isText are their properties.
            /// </summary>
            public bool m_isSub = true;


            public HelpMainDirectory()
            {
                m_subDirectory = new List<HelpSubDirectory>();
            }

            public bool isSub
            {
                get { return m_isSub; }
                set { m_isSub = value; }
            }

            public bool isText
            {
                get { return m_isHelpText; }
                set { m_isHelpText = value; }
            }

            public void AddDirectory()
            {
                m_subDirectory.Add(new HelpSubDirectory());
            }

            public void AddDirectory(int insertIndex)
            {
                m_subDirectory.Insert(insertIndex, new HelpSubDirectory());
            }

            public void AddDirectory(HelpSubDirectory item)
            {
                m_subDirectory.Add(item);
            }

            public void CopyDirectory(int index, bool isInsertEnd)
            {
                HelpSubDirectory temp = new HelpSubDirectory();
                // Works like the top-level copy: the title gets the suffix, the text is copied,
                // and a false isInsertEnd places the clone just before the source.
                temp.Title = m_subDirectory[index].Title + " (Clone)";
                temp.Text = m_subDirectory[index].Text;

                if (isInsertEnd)
                {
                    m_subDirectory.Add(temp);
                }
                else
                {
                    m_subDirectory.Insert(index, temp);
                }
            }

            public void DeleteDirectory(int index)
            {
                m_subDirectory.RemoveAt(index);
            }

            public void ClearDirectory()
            {
                m_subDirectory.Clear();
            }

            public void MoveDirectory(bool isNext, int moveTargetIndex)
            {
                // Moves one step: isNext targets the next slot, otherwise the previous one.
                MoveDirectory((isNext) ? moveTargetIndex + 1 :  moveTargetIndex - 1, moveTargetIndex);
            }

            public void MoveDirectory(int insertIndex, int moveTargetIndex)
            {
                // Clamping keeps moves at the ends in place: moving index 0 back clamps -1 to 0,
                // and moving the last item forward clamps Count to Count - 1. In [A, B, C], moving
                // index 0 forward removes A and inserts it at 1, giving [B, A, C].
                insertIndex = Mathf.Clamp(insertIndex, 0, m_subDirectory.Count - 1);
                HelpSubDirectory temp = m_subDirectory[moveTargetIndex];
                m_subDirectory.RemoveAt(moveTargetIndex);
                m_subDirectory.Insert(insertIndex, temp);
            }

            public HelpSubDirectory GetDirectoryData(int index)
            {
                // Returns the stored item itself, so edits through it change this directory.
                return m_subDirectory[index];
            }

            public void SetHelpSubDirectory(int index, HelpSubDirectory item)
            {
                // Replaces the reference at index; the given item is stored as is, not copied.
                m_subDirectory[index] = item;
            }

            public int DirectoryLength
            {
                get { return m_subDirectory.Count; }
            }

            public List<HelpSubDirectory> GetList()
            {
                // Returns the live list; the top-level CopyDirectory passes it to SetList, which
                // copies each item.
                return m_subDirectory;
            }

            public void SetList(List<HelpSubDirectory> list)
            {
                // Builds new HelpSubDirectory objects and copies only the title and text, so the
                // argument list and its items are not shared afterwards.
                m_subDirectory = new List<HelpSubDirectory>();
                foreach (HelpSubDirectory item in list)
                {
                    m_subDirectory.Add(new HelpSubDirectory());
                    var temp = m_subDirectory[m_subDirectory.Count - 1];

                    temp.Title = item.Title;
                    temp.Text = item.Text;

                    m_subDirectory[m_subDirectory.Count - 1] = temp;
                }
            }

            public HelpMainDirectory Clone()
            {
                // Follows the same deep-copy pattern as the wrapper: the flags and strings come
                // from MemberwiseClone, and the sub list is rebuilt from clones.
                HelpMainDirectory retData = (HelpMainDirectory)this.MemberwiseClone();
                retData.m_subDirectory = new List<HelpSubDirectory>();
                foreach (HelpSubDirectory item in m_subDirectory)
                {
                    retData.m_subDirectory.Add((HelpSubDirectory)item.Clone());
                }
                return retData;
            }

            public void SetData(HelpMainDirectory data)
            {
                Title = data.Title;
                isSub = data.isSub;
                isText = data.isText;
                Text = data.Text;
                // Replaces the sub list with clones instead of sharing the list from data.
                m_subDirectory = new List<HelpSubDirectory>();
                foreach (HelpSubDirectory item in data.m_subDirectory)
                {
                    m_subDirectory.Add((HelpSubDirectory)item.Clone());
                }
            }
        }

        [System.Serializable]
        public class HelpSubDirectory : HelpDirectoryBase
        {
            public HelpSubDirectory()
            {
            }

            public HelpSubDirectory Clone()
            {
                // A field-by-field copy is enough because the only fields are strings, which are
                // immutable.
                HelpSubDirectory retData = (HelpSubDirectory)this.MemberwiseClone();
                return retData;
            }

            public void SetData(HelpSubDirectory data)
            {
                Title = data.Title;
                Text = data.Text;
            }
        }
    }
}
