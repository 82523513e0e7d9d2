using System;using UnityEngine;public class ArenaRuleUI:MonoBehaviour{
// 大会ルール表示制御用コンポーネント
// Component for tournament rule display control
[SerializeField]Tween m_Tween;public void OnShow(){m_Tween.SetStartIn(m_Tween.type);GetComponent<Collider>().enabled = false;m_Tween.callWhenTweenIn = delegate{GetComponent<Collider>().enabled = true;};}public void OnHide(){GetComponent<Collider>().enabled = false;m_Tween.isOn = false;}}
