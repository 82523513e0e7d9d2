/*
 * Sets the header title text from the home string list when Unity calls Start.
 */
using UnityEngine;

public class HomeHunterReportHeader : MonoBehaviour {

	[SerializeField] private UILabel	titleLabel;
	[SerializeField] private Tween		headerTween;

	private GlobalObject go;


	private void Start() {
		go = GlobalObject.instance;
		titleLabel.text = go.homeStringList.GetString(HomeHunterReportEnum.Title_HeaderName);
	}
}
