using UnityEngine;

/// <summary>
/// 異世界コンソール用にInput系の入力をごまかすスクリプト
/// </summary>
public class InputEmulator : MonoBehaviour
{


}//class
