/*
 * Shows a block of text in a clipped, draggable panel, picking the label, font size and vertical
 * position by phase. SetEulaLabel chooses the label, then setPosition, which resizes the optional
 * background first, anchors the label in the panel when it is shorter than the clip area. Update
 * runs any pending LabelUpdate action each frame, which the copy phase uses for a one-time nudge.
 */
using UnityEngine;
using CYSAREX;

public class EulaManager : Singleton<EulaManager> {
	#region Param
	private const float WINDOW_MIN_LINE = 650;//ウィンドウの上端
	[SerializeField]
	private UILabel eulaLabel = null;//ラベル．
	[SerializeField]
	private UILabel eulaLabelcenter = null;//スタッフ用
	[SerializeField]
	private BoxCollider bCollider = null;//Collider
	[SerializeField]
	private UIButtonMessage backButton = null;//Backボタンの付与対象
	[SerializeField]
	private UISprite backGround = null;//Dynamicな背景用
	public TransitMode mode = TransitMode.Etc;//モードの保管
	public int heightSpace = 0;//高さの微調整値
	public LayoutAnchorType anchorType = LayoutAnchorType.Center;//Labelのhight レイアウトタイプ．
	private UIPanel parentPanel;//親のUI
	public TransitMode beforeMode;//ビフォアモードの保管．
	public enum LayoutAnchorType {
		Top,
		Center,
		Bottom,
	};
	#endregion

	/// <summary>
	/// UIの取得.
	/// </summary>
	protected override void OnAwake() {
		parentPanel = eulaLabel.transform.parent.GetComponent<UIPanel>();
	}
	/// <summary>
	/// 開放.
	/// </summary>
	protected override void OnDestroyFunc() {
	}
	void Start () {
	}
	
	void Update () {
		if (LabelUpdate == null){
			return;
		}
		LabelUpdate();
	}
	public System.Action LabelUpdate;//Now動的にラベルの高さを計算するため．

	//フェーズに合わせてフォントサイズを修正．
	private float setPhaseFontSize(AppNet.Phase _phase){
		switch(_phase){
		case AppNet.Phase.Eula:
		case AppNet.Phase.EulaCredit:
			return 17.6f;
		case AppNet.Phase.EulaCopy:
			return 25;
		default:
			return 20;
		}
	}
	//必要なlabelの変更．
	#region Mode変更．
	//使用するラベルを変更．
	private UILabel activeFont(AppNet.Phase _phase){
		//bootの場合はスタッフで使用するフォント以外を使用
		if(Application.loadedLevelName == "Boot"){
			return eulaLabel;
		}
		switch(_phase){
		case AppNet.Phase.EulaCredit:
		case AppNet.Phase.EulaCopy:
			eulaLabel.gameObject.SetActive(false);
			eulaLabelcenter.gameObject.SetActive(true);
			return eulaLabelcenter;
		default:
			eulaLabel.gameObject.SetActive(true);
			eulaLabelcenter.gameObject.SetActive(false);
			return eulaLabel;
		}
	}
	//ポジションの変更．
	private Vector3 setPosition(UILabel target,AppNet.Phase _phase){
		float BGPsitionY = 0;
		if (backGround != null){
			setBGPosition(target,_phase);
			// Read after setBGPosition, so the offset uses the new background y: -128 for short
			// text, 0 for long text.
			BGPsitionY = -30 + backGround.transform.localPosition.y;
		}
		Vector3 p = target.transform.localPosition;
		float panelHeight = parentPanel.clipRange.w;
		float labelHeight = target.transform.localScale.y * target.relativeSize.y;//境界線
		// Text at least as tall as the clip area keeps its current position.
		bool isOver = labelHeight >= panelHeight;
		if(!isOver){
			if(_phase == AppNet.Phase.EulaCopy && backGround != null){
				//BGを使っている場合，中心に置く．
				anchorType = LayoutAnchorType.Center;
				//EulaLabelが基準のheight　以下の場合は強制的に
				if(labelHeight < WINDOW_MIN_LINE){
					panelHeight = backGround.transform.localScale.y;
				}
			}
			switch(anchorType){
			case LayoutAnchorType.Top:
				p.y = 0;
				break;
			case LayoutAnchorType.Center:
				// Example: panel height 600 and label height 200 give y -200 for Center and -400
				// for Bottom, before heightSpace and the background offset are added.
				p.y = -(panelHeight / 2f - labelHeight / 2f);
				break;
			case LayoutAnchorType.Bottom:
				p.y = -(panelHeight - labelHeight);
				break;
			}
			p.y += (heightSpace + BGPsitionY);
		}
		return p;
	}
	//BGの大きさの変更．
	private void setBGPosition(UILabel target,AppNet.Phase _phase){
		float labelHeight = target.transform.localScale.y * target.relativeSize.y;//境界線
		bool isThis = labelHeight < WINDOW_MIN_LINE;
		Vector3 BGP = backGround.transform.localPosition;
		Vector3 BGH = backGround.transform.localScale;
		// Labels under WINDOW_MIN_LINE get a background of height 650 at y -98, taller ones height
		// 778 at y 30.
		BGP.y = !isThis ? 30 : -98;
		BGH.y = !isThis ? 778 : WINDOW_MIN_LINE;

		backGround.transform.localPosition = BGP;
		backGround.transform.localScale = BGH;
	}

	public void SetEulaLabel(string e, AppNet.Phase _phase = AppNet.Phase.Akey,GameObject _target = null) {
		var eLabel = activeFont(_phase);
		eLabel.text = e;
		//2.フォントサイズ
		eLabel.charSize = setPhaseFontSize(_phase);
		//3.フェーズに応じた表記位置.
		eLabel.transform.localPosition = setPosition(eLabel,_phase);
		//強制的に前面にもっていく．
		parentPanel.transform.localPosition  = new Vector3(0, 0, -20);
		UIDraggablePanel dPanel = parentPanel.GetComponent<UIDraggablePanel>();
		dPanel.repositionClipping = true;
		if (_phase == AppNet.Phase.EulaCopy){
			// The action waits until repositionClipping is cleared, moves the label down 2 units
			// once and then removes itself by clearing LabelUpdate.
			LabelUpdate += () => {
				if(dPanel.repositionClipping){
					return;
				}
				Vector3 p = eLabel.transform.localPosition;
				p.y -= 2;
				eLabel.transform.localPosition = p;
				LabelUpdate = null;
				dPanel = null;
			};
		}

		if(backButton){
			// An existing target is kept; only an empty one takes _target.
			if(!backButton.target){
				backButton.target = _target;
			}
		}
	}
	#endregion
}
