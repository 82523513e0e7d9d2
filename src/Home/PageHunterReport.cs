/*
 * Drives the hunter report page: a looping scroll view that reuses four subject plates for any
 * number of subjects, plus a chain of reward dialogs for cleared missions, shown one at a time.
 * Update passes on/off changes to OnChange, then refills the plates from the scroll position every
 * frame while on. The phase tracks the reward dialog: FadeIn while it opens, Draw while it waits
 * for OK, FadeOut while it closes, and None once every cleared mission has been shown.
 */
namespace Home
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;




	[System.Serializable]
	public class DataPageHunterReport
	{

		public HomeHunterReportHeader hxrHeader;
		public HomeHunterReportRewardDialog hxrRewardDialog;
		public GameObject hxrSubjectPlatePrefab;

	}


	public class PageHunterReport : PageBase
	{

		public enum UpdateType
		{

			PageIn,

			FadeIn,
			Draw,
			FadeOut,

			None

		}

		/// <summary>
		/// Vertical pitch of one plate. It is used for plate positions, the loop height and the
		/// total scroll height.
		/// </summary>
		public static readonly int PLATE_HEIGHT = 330;

		private List<ScrollPanel> scrollPanels;
		UpdateType updatePhase = UpdateType.None;


		
		private HomeHunterReportSubjectPlate[] hxrSubjectPlate;
		/// <summary>
		/// Position in the cleared-mission list of the next reward to show. It advances after each
		/// reward dialog closes.
		/// </summary>
		private int rewardDrawIndex = 0;

		public PageHunterReport(HomeManager hm, Transform root) : base(hm, root)
		{
			ScrollPanel panel = hm.hunterReportScrollPanel;
			scrollPanels = new List<ScrollPanel>();
			scrollPanels.Add(panel);
			
			this.scrollView = panel.CreateScrollView();
			this.scrollView.barOffset = -125;
			this.scrollView.barHeightOffset = -80;
			this.scrollView.isLoop = true;
			this.scrollView.loopHeight = PLATE_HEIGHT;
			this.scrollView.loopTop = 0;
		}

		public void ChangePhaes(UpdateType type)
		{
			updatePhase = type;
		}
		
		public bool IsCheckPhase(UpdateType phase)
		{
			return updatePhase == phase;
		}
		
		/// <summary>
		/// Call this before the reward chain should start again from the first cleared mission;
		/// Start does not reset the index.
		/// </summary>
		public void InitReward()
		{
			rewardDrawIndex = 0;
		}
		
		public HomeHunterReportData this[int index]
		{ get { return go.GetHxRMissionData(index); } }
		
		public int HxRPlateCount
		{ get { return go.GetHxRSubjectCount(); } }
		
		public override bool isOnTransitMode(TransitMode transitMode)
		{
			return transitMode == TransitMode.HunterReport;
		}
		
		public override string GetMessage()
		{
			return hm.go.homeStringList.GetString(HomeHunterReportEnum.Telop_Top);
		}
		
		public override void Start()
		{
			base.Start();

			InitPlateList();
			Reset();
		}
		
		
		public void InitPlateList()
		{
			// The height always allows for at least two plates. Example: 5 subjects with a
			// viewHeight of 800 give 330*5+60-800 = 910. When the content fits in the view, the
			// result clamps to 0.
			int plateCount = Mathf.Max(HxRPlateCount, 2);
			scrollView.height = Mathf.Max(0, PLATE_HEIGHT * plateCount + 60 - scrollView.viewHeight);
			
			if (!scrollView.isEnable)
			{
				hm.hunterReportScrollPanel.ResetClipRange();
			}
		}
		
		public void Reset()
		{
			ResetScrollView();
		}

		private void ResetScrollView()
		{
			hm.hunterReportScrollPanel.ResetClipRange();
			scrollView.y = 0;
		}
		
		public override void Update()
		{
			base.Update();

			
			if (isOnChanged)
			{
				OnChange(isOn);
				
				if (!isOn)
				{
					// Leaving the page closes any open reward dialog without a callback, so
					// rewardDrawIndex is not advanced for that reward.
					hm.dataPageHunterReport.hxrRewardDialog.Close(null);
				}
			}
			
			if (isOn)
			{
				OnUpdate();
				SetViewPlateScroll();
			}
			
			for (int i = 0; i < scrollPanels.Count; i++)
			{
				ScrollPanel scr = scrollPanels[i];
				scr.UpdateEnable();
			}
			
		}
		
		private void OnUpdate()
		{
			switch (updatePhase)
			{
				case UpdateType.PageIn:
					break;
				case UpdateType.FadeIn:
					break;
				case UpdateType.Draw:
					break;
				case UpdateType.FadeOut:
					break;
				case UpdateType.None:
					break;
			}
		}
		
		private void OnChange(bool isOn)
		{
			if (isOn)
			{
				ChangePhaes(UpdateType.PageIn);
			}
			
			Tween t = hm.dataPageHunterReport.hxrHeader.GetComponent<Tween>();
			// On the first showing the plates don't exist yet. Creating them, starting the panel
			// tweens with no delay and checking rewards all wait for the header tween to finish.
			// On later showings the panels start at once with a 0.45 delay, and only the reward
			// check waits for the header.
			if (!IsReady())
			{
				t.callWhenTweenIn = delegate
				{ 
					t.callWhenTweenIn = null;
					CheckLoad();

					for (int i = 0; i < scrollPanels.Count; i++)
					{
						ScrollPanel scr = scrollPanels[i];
						scr.tween.delay = 0.0f;
						scr.tween.isOn = isOn;
					}

					CheckReward();
				};
			}
			else
			{
				for (int i = 0; i < scrollPanels.Count; i++)
				{
					ScrollPanel scr = scrollPanels[i];
					scr.tween.delay = 0.45f;
					scr.tween.isOn = isOn;
				}

				t.callWhenTweenIn = delegate
				{ 
					t.callWhenTweenIn = null;
					CheckReward();
				};
			}
		}
		
		public bool IsReady()
		{
			if (hxrSubjectPlate == null)
				return false;
			
			return true;
		}
		
		public void CheckLoad()
		{
			if (hxrSubjectPlate != null)
				return;
			
			ScrollPanel scrollPanel = hm.hunterReportScrollPanel;
			
			// Four plates are built once, at y 0, -330, -660 and -990, and are then recycled by
			// SetViewPlateScroll. The null check above stops later calls from adding more.
			int count = 4;
			hxrSubjectPlate = new HomeHunterReportSubjectPlate[count];
			for (int i = 0; i < count; ++i) {
				Vector3 localPosition = new Vector3(0, i * -PLATE_HEIGHT, 0);

				GameObject plate = ConversionNGUITools.AddChild(scrollPanel.objectRoot.gameObject, hm.dataPageHunterReport.hxrSubjectPlatePrefab);
				plate.transform.localPosition = localPosition;
				hxrSubjectPlate[i] = plate.GetComponent<HomeHunterReportSubjectPlate>();
				hxrSubjectPlate[i].SetEventTarget(hm.gameObject);
			}
		}
		
		public void SetViewPlateScroll()
		{
			if (!IsReady())
				return;
			
			// Load
			int scroll = scrollView.repeatCount;
			for (int i = 0; i < hxrSubjectPlate.Length; ++i)
			{
				HomeHunterReportSubjectPlate plate = hxrSubjectPlate[i];				
				int index = i + scroll;
				
				if (index >= 0 && index < HxRPlateCount) {
					plate.SetInfo(this[index]);
					plate.Draw();
				}else {
					plate.Hide();
				}
			}
			
			Vector3 clipPosition = hm.hunterReportScrollPanel.transform.localPosition;
			for (int i = 0; i < scrollPanels.Count; i++)
			{
				ScrollPanel scr = scrollPanels[i];
				scr.panel.transform.localPosition = clipPosition;
				
				scr.SetClipRange(scrollView);
			}
		}
		
		
		
		public void CheckReward()
		{
			bool isNewReward = go.homeHunterReportManager.clearMissionId.Count > 0;
			// The chain is finished once rewardDrawIndex reaches ClearMissionCount, for example
			// index 2 with 2 cleared missions.
			bool isDrawed = go.homeHunterReportManager.ClearMissionCount <= this.rewardDrawIndex;
			
			if (isNewReward && !isDrawed)
			{
				
				int id = go.homeHunterReportManager.GetClearSubjectId(this.rewardDrawIndex);
				HunterReportSubjectData data = go.GetHxRSubjectData(id);
				hm.dataPageHunterReport.hxrRewardDialog.SetData(data);
				
				// isEvent stays set while the dialog opens. The open callback clears it and moves
				// the phase to Draw, so the FadeIn set below covers the opening.
				hm.isEvent = true;
				hm.dialogCollider.enabled = true;
				hm.dataPageHunterReport.hxrRewardDialog.Open(
					delegate{
						hm.isEvent = false;

						ChangePhaes(UpdateType.Draw);
					}
				);
				ChangePhaes(UpdateType.FadeIn);
				
			}
			else
			{
				ChangePhaes(UpdateType.None);
			}
		}
		
		
		public void OnPressRewardDialogOk()
		{
			if (!IsCheckPhase(UpdateType.Draw))
				return;
			
			hm.isEvent = true;
			hm.dataPageHunterReport.hxrRewardDialog.Close(
				delegate {
					
					hm.isEvent = false;
					
					hm.dialogCollider.enabled = false;
					
					// Advancing the index and calling CheckReward from the close callback chains
					// the dialogs until every cleared mission has been shown, after which the
					// phase becomes None.
					rewardDrawIndex++;
					CheckReward();
				}
			);

			ChangePhaes(UpdateType.FadeOut);
		}
		
		public void OnBack()
		{
			switch (updatePhase)
			{
				// Back is ignored during page-in and the dialog tweens, acts as OK while the
				// reward dialog waits in Draw, and otherwise returns Home.
				case UpdateType.FadeIn:
				case UpdateType.PageIn:
				case UpdateType.FadeOut:
					break;
					
				case UpdateType.Draw:
					OnPressRewardDialogOk();
					break;
				
				default:
					hm.BackTo(TransitMode.Home);
					break;
			}
		}

	}

}
