/*
 * Replays recorded timing onto iTweenEvent components. CallReplay takes an "objectName,tweenKind"
 * string and finds that object's entry in m_eventList. It then picks the iTweenEvent of the
 * matching type on the object and sets that event's delay to the next recorded start time. Each
 * call advances a cursor kept per recorded list, so repeated calls step through the start times in
 * order.
 */
using UnityEngine;
using System.Collections.Generic;


//TEST スクリプト

namespace LorriRix.Gacha{
public class TweenEventReplayer : MonoBehaviour {

	[System.Serializable]
	public class EventListData
	{
		[SerializeField]
		private GameObject m_targetObject;
		[SerializeField]
		private List<EventTimeData> m_timeDataList;

		public EventListData()
		{
			m_targetObject = null;
			m_timeDataList = new List<EventTimeData> ();
		}

		public iTweenEvent.TweenType GetNameType(string name)
		{
			switch (name) {
			case "scale" :
				return iTweenEvent.TweenType.ScaleTo;
			case "alpha":
				return iTweenEvent.TweenType.FadeTo;
			case "rotate":
				return iTweenEvent.TweenType.RotateTo;
			default:
				// Any name other than scale, alpha or rotate maps to Stab.
				return iTweenEvent.TweenType.Stab;
			}
		}

		public GameObject Target
		{
			get
			{
				return m_targetObject;
			}
		}

		public EventTimeData GetData(string state){
			foreach (EventTimeData data in m_timeDataList) {
				if (data.Type == GetNameType(state))
					return data;
			}
			// An unmatched kind yields a fresh, empty list, whose GetData returns null, so the
			// delay is left unchanged.
			return new EventTimeData();
		}
		[System.Serializable]
		public class EventTimeData
		{
			[SerializeField]
			private iTweenEvent.TweenType m_tweenType;
			[SerializeField]
			private List<OneActionData> m_actionList;

			private int m_timeLine;

			public EventTimeData()
			{
				m_tweenType = iTweenEvent.TweenType.Stab;
				m_actionList = new List<OneActionData>();
			}

			public iTweenEvent.TweenType Type
			{
				get
				{
					return m_tweenType;
				}
			}

			public OneActionData GetData(){
				// m_timeLine is not serialized, so the cursor starts at 0; once it passes the last
				// entry, every later call returns null.
				if (m_timeLine >= m_actionList.Count)
					return null;

				OneActionData oad = m_actionList [m_timeLine];
				m_timeLine++;
				return oad;
			}

			[System.Serializable]
			public class OneActionData
			{
				[SerializeField]
				private float m_startTime;
				[SerializeField]
				private float m_animTime;

				public OneActionData(){
					m_startTime = 0;
					m_animTime = 0;
				}
				public OneActionData(float s_time, float a_time){
					m_startTime = s_time;
					m_animTime = a_time;
				}

				public float StartTime
				{
					set
					{
						m_startTime = value;
					}
					get
					{
						return m_startTime;
					}
				}

				public float AnimationTime
				{
					get
					{
						return m_animTime;
					}
					set
					{
						m_animTime = value;
					}
				}
			}
		}
	}

	[SerializeField]
	private List<EventListData> m_eventList;


	void CallReplay(object _index){
		// The argument needs a comma. For example, "Cube,alpha" looks up the entry whose target is
		// named Cube and that object's FadeTo event.
		string[] strs = _index.ToString().Split (',');
		EventListData data = GetEventListData (strs[0]);

		iTweenEvent[] events = data.Target.GetComponents<iTweenEvent> ();

		iTweenEvent event_ = new iTweenEvent ();
		foreach (iTweenEvent ste in events) {
			// If several events on the target share the type, the last one found is used.
			if (ste.type == data.GetNameType(strs[1])) {
				event_ = ste;
			}
		}

		if (event_ == new iTweenEvent())
			return;

		//XMLの受け渡しが実装されている間の処置
		{
			var val = data
				.GetData(strs[1])
				.GetData();
			if (val != null)
				event_.delay = val.StartTime;
		}
	}

	EventListData GetEventListData(string name){
		foreach (EventListData data in m_eventList) {
			if (data.Target.name == name)
				return data;
		}
		// With no matching name, the returned entry has no target object.
		return new EventListData();
	}

}
}
