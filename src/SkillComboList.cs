/*
 * Holds skill combo rows, each made of six skill ids, a param and a cut-in image id, plus the
 * component that stores a list of them. Import builds the list from tab-separated text whose first
 * line names the columns. Clone and CloneSkillCombos give copies that do not share id arrays.
 * Comparer sorts rows by a chosen column and uses the id list to break ties.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//----------------------------
// スキルコンボデータ一覧
//----------------------------
[Serializable]
public class SkillCombo
{
	/// <summary>
	/// Six slots filled by the id0 to id5 columns; -1 remains in any slot whose column is absent.
	/// </summary>
	public int[]	idList = new[]{-1, -1, -1, -1, -1, -1};
	public int		param;
	public int		cutInImageId;

    public SkillCombo() {}

    //--------------------------------------------------
    // データコピー
    //--------------------------------------------------
    public SkillCombo Clone()
    {
        SkillCombo temp = (SkillCombo)MemberwiseClone();
        // idList is an array, so it is copied separately; otherwise the clone would share it.
        temp.idList = (int[])idList.Clone();
        return temp;
    }
    public static List<SkillCombo> CloneSkillCombos( List<SkillCombo> srcSkillCombos )
    {
        List<SkillCombo> retval = new List<SkillCombo>();
        foreach( SkillCombo it in srcSkillCombos ) {
            retval.Add( it.Clone() );
        }
        return retval;
    }

    public class Comparer : IComparer<SkillCombo>
    {
         private string type;
         private bool ascent;

         public Comparer(string type, bool ascent)
         {
             this.type = type;
             this.ascent = ascent;
         }

        /// <summary>
        /// type picks the primary key: "idN" compares ids from slot N onward, "param" and
        /// "cutInImageId" compare those fields, and "id" or an unknown name uses none. Ties fall
        /// back to all six ids from slot 0, and ascent false reverses the order. Example: with
        /// "id2", ids {1,2,3,...} against {1,5,0,...} give 3, so the first sorts later.
        /// </summary>
        public int Compare(SkillCombo a, SkillCombo b)
        {
            int ret = 0;
            switch (type) {
            case "id":
                break;
            case "id0":
            case "id1":
            case "id2":
            case "id3":
            case "id4":
            case "id5":
                // The slot number is the digit after "id".
                int idx = int.Parse(type.Substring(2));
                for (int i = idx; i < 6; ++i) {
                    ret = a.idList[i] - b.idList[i];
                    if (ret != 0) {
                        break;
                    }
                }
                break;
            case "param":
                ret = a.param - b.param;
                break;
            case "cutInImageId":
                ret = a.cutInImageId - b.cutInImageId;
                break;
            }

            if (ret == 0) {
                for (int i = 0; i < 6; ++i) {
                    ret = a.idList[i] - b.idList[i];
                    if (ret != 0) {
                        break;
                    }
                }
            }

            if (!ascent) {
                ret = -ret;
            }

            return ret;
        }
    }
}

//--------------------------------------------------
// Component
//--------------------------------------------------
[Serializable]
public class SkillComboList : MonoBehaviour
{
    public List<SkillCombo> skillCombos;

    public static string GetAssetPath()
    {
        return "Assets/SourceResources/UnitData/SkillComboList.prefab";
    }

    public static string GetBinName()
    {
        return "&UnitDataBin/SkillComboList";
    }

    public static List<SkillCombo> Import( string serial )
    {
        List<SkillCombo> skillCombos = new List<SkillCombo>();
		// Carriage returns are removed so CRLF text splits the same as LF text.
		string[] lines = serial.Replace( "\r", string.Empty ).Split( '\n' );
		if( lines.Length > 0 ) {
			string[] keys = lines[ 0 ].Split( '\t' );

			for( int i = 1; i < lines.Length; ++i ) {
				if( lines[ i ] == string.Empty ) continue;

				string[] values = lines[ i ].Split( '\t' );
				SkillCombo skillCombo = new SkillCombo();

				for( int j = 0; j < values.Length; j++ ) {
					if( j >= keys.Length ) break;
					
					string rawValue = values[ j ];
					int value = 0;

					try {
						value = int.Parse( rawValue );
					} catch {}

					string key = keys[ j ];
					switch( key ) {
					case "id0":				skillCombo.idList[0]	= value; break;
					case "id1":				skillCombo.idList[1]	= value; break;
					case "id2":				skillCombo.idList[2]	= value; break;
					case "id3":				skillCombo.idList[3]	= value; break;
					case "id4":				skillCombo.idList[4]	= value; break;
					case "id5":				skillCombo.idList[5]	= value; break;
					case "param":			skillCombo.param		= value; break;
					case "cutInImageId":	skillCombo.cutInImageId	= value; break;
					}
				}

				skillCombos.Add( skillCombo );
			}
		}
		return skillCombos;
	}
}
