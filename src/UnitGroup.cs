/*
 * Shows the unit's group names in three labels, taking group slots 0, 1 and 2 in turn and looking
 * each name up through playerParamInfo.GetGroupNamesJP.
 */
using UnityEngine;

// 系統表示用クラス
public class UnitGroup : MonoBehaviour
{
    [SerializeField]
    UILabel m_groupLabel1;
    [SerializeField]
    UILabel m_groupLabel2;
    [SerializeField]
    UILabel m_groupLabel3;

    // 系統テキストセット
    public void SetUnit(MemberInfo member)
    {
        var global = GlobalObject.instance;
        // The unit is resolved from the MemberInfo the same way as in
        // ParameterGraphControllerInGame.SetUnit(MemberInfo).
        var unit = global.GetDoubleCharacterUnit(member);

        //１データ目
        int i = unit.GetGroupID(0);
        m_groupLabel1.text = global.playerParamInfo.GetGroupNamesJP(i);
        //２データ目
        i = unit.GetGroupID(1);
        m_groupLabel2.text = global.playerParamInfo.GetGroupNamesJP(i);
        //３データ目
        i = unit.GetGroupID(2);
        m_groupLabel3.text = global.playerParamInfo.GetGroupNamesJP(i);
    }
}
