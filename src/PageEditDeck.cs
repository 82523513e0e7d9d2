/*
 * Declares the serialized scene references used by the deck edit page, and the page's own
 * transition and setup state, both nested in HomeManager.
 */
using UnityEngine;
using System;
using CYSAREX;

public partial class HomeManager : CYSAREX.Singleton<HomeManager> {
	/// <summary>
	/// Serializable, so Unity can store these public scene references: the deck windows, labels,
	/// cost display and team marker sprites.
	/// </summary>
	[Serializable]
	public class DataPageEditDeck {
		public PageEditDeckMask	editDeckMask;
		public GameObject		editDeckSwipe;
		public EditDeckWindow	editDeckWindow;
		public EditDeckWindow	editDeckWindowOut;
		public UISprite			editSwitchSprite;
		public UILabel			editDeckTeamLabel;
		public UILabel			totalDeckCost;
		public GameObject		teamMarkerRoot;
		public UISprite[]		teamMarkerSprites;
		public DataPageEditDeck() {
		}
	} //public class DataPageEditDeck

	public partial class PageEditDeck : Home.PageBase {
		/// <summary>
		/// Both tween directions start as Right, and the swap delay starts at 0.
		/// </summary>
		private Tween.Type		outType				= Tween.Type.Right;
		private Tween.Type		inType				= Tween.Type.Right;
		private int				swapDelay			= 0;

		private bool			isInit				= false;

		private HomeManager.PageEditDeck.Config config;

		/// <summary>
		/// Transit modes kept for going back and for the previous page. Both start at TransitMode's
		/// default value.
		/// </summary>
		private TransitMode		_backTransit;
		private TransitMode		_previousTransit;
	}// public class PageEditDeck : Home.PageBase
} //public partial class HomeManager : CYSAREX.Singleton<HomeManager>
