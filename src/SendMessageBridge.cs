/*
 * Adapt points a UIButtonMessage at this component's OnBridge. OnBridge finds the sender among the
 * registered bridges and sends the stored function and parameter to that bridge's target.
 */
using UnityEngine;
using System.Collections.Generic;


public class SendMessageBridge : MonoBehaviour {

	[System.Serializable]
	public class BridgeInfo{
		public GameObject messageFrom;
		public GameObject target;
		public string function;
		public object param;
	}

	public List<BridgeInfo> bridges = new List<BridgeInfo>();

	/// <summary>
	/// Reuses an existing component, so every bridge on one object shares a single list.
	/// </summary>
	public static SendMessageBridge GetOrAddComponent(GameObject gameObject){
		var bridge = gameObject.GetComponent<SendMessageBridge>();
		if( bridge == null ) bridge = gameObject.AddComponent<SendMessageBridge>();
		return bridge;
	}

	public void AddBridge(GameObject messageFrom, GameObject target, string function, object param){
		var info = new BridgeInfo();
		info.messageFrom = messageFrom;
		info.target = target;
		info.function = function;
		info.param = param;
		
		bridges.Add(info);
	}

	public void Adapt(UIButtonMessage message){
		message.target = gameObject;
		message.functionName = "OnBridge";
	}

	private void OnBridge(GameObject messageFrom){
		// Only the first bridge registered for a sender is used, and unknown senders are ignored.
		var info = bridges.Find(b => b.messageFrom == messageFrom);
		if( info == null ) return;

		info.target.SendMessage(info.function, info.param, SendMessageOptions.DontRequireReceiver);
	}
}
