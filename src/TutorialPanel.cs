/*
 * Battle tutorial overlay built from four serialized helpers: a text window, a highlight frame, a
 * pointing arrow and a navigator image. Preload and Init run first. Set then gives one
 * BattleTutorial to every helper and caches it. For two special target types it also starts a
 * coroutine that moves the arrow through a fixed waypoint list for as long as the cached tutorial
 * keeps that type. Update lets the navigator poll its texture loader, and Close hides parts
 * according to the close type.
 */
using UnityEngine;
using System.Collections;

public class TutorialPanel : MonoBehaviour
{
	//
	// public
	//
	public enum NaviCharacter
	{
		Bisuke			= 0,	//ビスケ・クルーガー
		Mame			= 1,	//マメトーブ・オカルト
		HunterScout		= 2,	//ハンター案内人
		Gon				= 3,	//ゴン
		Kirua				= 4,	//キルア
		ConvertComplete		= 999, //変換済みだぞ
	}

	public	IEnumerator	Preload() {
		yield return StartCoroutine(navi.Preload());
	}
	
	//Interface Update
	public	void	Init() {
		frame.Init();
		arrow.Init();
		navi.Init();
	}

	void	Update() {
		navi.Update();	
	}
	
	public	bool	Set(BattleTutorial ev) {
		// Close() and the arrow coroutines read this cached copy later.
		cacheBattleTutorial = ev.Clone();
		
		// テキストがないなら存在しない
		if (string.IsNullOrEmpty(ev.text))
		{
			this.text.SetActive(false);
			arrow.SetActive(false);
			frame.SetActive(false);
			return false;
		}
		
		buttonCollider.enabled = true;
		goReadingCursor.SetActive( buttonCollider.enabled );	
		this.text.Set(ev);
		navi.Set(ev);
		frame.Set(ev);
		arrow.Set(ev);

		// The frame is hidden and the arrow shown whatever the data said, because the coroutine
		// now sets the arrow's pose.
		if (ev.GetTargetType() == BattleTutorial.TargetType.SpecialSkillCoop)
		{
			frame.SetActive(false);
			arrow.SetActive(true);
			StartCoroutine(TaskSpecialSkillCoop());
		}

		if (ev.GetTargetType() == BattleTutorial.TargetType.SpecialChangeUnit)
		{
			frame.SetActive(false);
			arrow.SetActive(true);
			StartCoroutine(TaskSpecialChangeUnit());
		}

		return true;
	}

	public void Close ()
	{
		if (cacheBattleTutorial == null)
		{
			return ;
		}
		
		// Before any Set there is no cached close type, so nothing happens.
		Close(cacheBattleTutorial.closeType);
	}
	public void Close (BattleTutorial.CloseType closeType)
	{
		buttonCollider.enabled = false;
		
		// Close types other than these two only disable the button collider, and ContinuesGuides
		// hides only the text while the frame and arrow stay.
		switch (closeType)
		{
		case BattleTutorial.CloseType.CloseAll:
			text.SetActive(false);
			frame.SetActive(false);
			arrow.SetActive(false);
			break;
		case BattleTutorial.CloseType.ContinuesGuides:
			text.SetActive(false);
			break;
		}
	}

	public Tween GetDialogTween ()
	{
		return text.GetDialogTween();
	}

	/// <summary>
	/// UIに依存しないので、public通じなくしておく
	/// </summary>
	/// <returns>The skill coop task.</returns>
	private IEnumerator TaskSpecialSkillCoop ()
	{
		// The inner iterator moves one step per fixed update and its own yields are ignored, so
		// ArrowInfo.time counts fixed steps. The loop ends only when Set caches a tutorial with
		// another target type, because Close leaves the cache in place.
		System.Collections.IEnumerator task = TaskArrowMove(specialSkillCoopArrowInfo);
		while (cacheBattleTutorial != null && cacheBattleTutorial.GetTargetType() == BattleTutorial.TargetType.SpecialSkillCoop)
		{
			task.MoveNext();
			yield return new WaitForFixedUpdate();
		}
	}

	private IEnumerator TaskSpecialChangeUnit ()
	{
		System.Collections.IEnumerator task = TaskArrowMove(specialUnitChangeArrowInfo);
		while (cacheBattleTutorial != null && cacheBattleTutorial.GetTargetType() == BattleTutorial.TargetType.SpecialChangeUnit)
		{
			task.MoveNext();
			yield return new WaitForFixedUpdate();
		}
	}

	// 矢印を情報リストに沿って繰り返し動かす
	private IEnumerator TaskArrowMove (ArrowInfo[] infoList)
	{
		// Needs at least one entry, and index 0 is both the start and the end of the first
		// segment, so the arrow first holds still there.
		int index = 0;
		int max = infoList.Length;
		ArrowInfo info = infoList[index];
		Vector3 startPosition = Vector3Extensions.FlipY(new Vector3(info.x, info.y, arrow.transform.localPosition.z));
		Vector3 endPosition = startPosition;
		// Angles are stored as 360 minus the data angle, the same convention Arrow.Set uses.
		float startAngle = 360 - info.angle;
		float endAngle = startAngle;

		while (true)
		{
			int timeMax = info.time;
			for (int time = 0; time < timeMax; time++)
			{
				Vector3 newPos = Vector3.zero;
				float newAngle = 0.0f;
				// Using time + 1 makes the last step reach exactly 1: with time 23, progress runs
				// 1/23, 2/23 and so on up to 23/23 before easing.
				float progress = (float)(time + 1) / (float)timeMax;
				progress = iTween.GetEasingFunction(info.ease)(0.0f, 1.0f, progress);

				switch (info.smooth)
				{
				case ArrowInfo.Smooth.Constant:
					// Constant jumps straight to the target and holds there for every step.
					newPos = endPosition;
					newAngle = endAngle;
					break;
				case ArrowInfo.Smooth.Liner:
					newPos = Vector3.Lerp(startPosition, endPosition, progress);
					// LerpAngle turns the shorter way round, so going from 350 to 10 passes
					// through 0.
					newAngle = Mathf.LerpAngle(startAngle, endAngle, progress);
					break;
				}

				arrow.transform.localPosition = newPos;
				arrow.transform.localEulerAngles = new Vector3(0.0f, 0.0f, newAngle);
				yield return null;
			}

			// 次の移動先へ
			index = (index + 1) % max;
			info = infoList[index];
			// The next segment starts from the arrow's actual pose, not from the previous entry's
			// values.
			startPosition = arrow.transform.localPosition;
			endPosition = Vector3Extensions.FlipY(new Vector3(info.x, info.y, arrow.transform.localPosition.z));
			startAngle = arrow.transform.localEulerAngles.z;
			endAngle = 360 - info.angle;
		}
	}

	/// <summary>
	/// Set enables it for each shown step, and every Close disables it.
	/// </summary>
	[SerializeField] private BoxCollider	buttonCollider;
	[SerializeField] private GameObject		goReadingCursor;
	private BattleTutorial	cacheBattleTutorial;

	[System.Serializable]
	public class ArrowInfo
	{
		public enum Smooth
		{
			Constant,	// 即座に値を見る
			Liner,		// 線形補間
		}

		public int		x;
		public int		y;
		public int		angle;
		/// <summary>
		/// Number of steps the move to this point takes.
		/// </summary>
		public int		time;
		public Smooth	smooth;
		public iTween.EaseType	ease;

		public ArrowInfo(int x, int y, int angle, int time, Smooth smooth, iTween.EaseType ease)
		{
			this.x = x;
			this.y = y;
			this.angle = angle;
			this.time = time;
			this.smooth = smooth;
			this.ease = ease;
		}

	}

	[System.Serializable] public class Text
	{
		[SerializeField] private Tween		tween;
		[SerializeField] private Transform	transform;
		[SerializeField] private UILabel	label;

		public void Init()
		{
			tween.SetOn(false);
		}
		public void SetActive(bool active)
		{
			tween.isOn = active;
		}
		
		//public
		public void Set(BattleTutorial ev)
		{
			SetActive(true);
			label.text            = ev.text;
			transform.localPosition = Vector3Extensions.FlipY(new Vector3(ev.windowPositionX, ev.windowPositionY, transform.localPosition.z));
		}

		public Tween GetDialogTween ()
		{
			return tween;
		}
	};

	[System.Serializable] public class Frame
	{
		[SerializeField] private Tween			tween;
		[SerializeField] public  Transform		transform;
		[SerializeField] public  UISprite		sprite;
		
		public void Init()
		{
			tween.SetOn(false);
		}
		public void SetActive(bool active)
		{
			tween.isOn = active;
		}

		//public
		public void Set(BattleTutorial ev)
		{
			// The frame shows only when it is flagged and both sizes exceed 0.01. Its size becomes
			// the sprite's scale, and a hidden frame keeps its old position.
			bool active = ev.isDispFrame
					   &&(ev.frameSizeX > 0.01f)
					   &&(ev.frameSizeY > 0.01f);
			SetActive(active);
			if(active) {
				transform.localPosition = Vector3Extensions.FlipY(new Vector3(ev.frameCenterX, ev.frameCenterY, transform.localPosition.z));
				sprite.transform.localScale = new Vector3(ev.frameSizeX, ev.frameSizeY, 1.0f);
			}
		}
	};

	[System.Serializable] public class Arrow
	{
		[SerializeField] private GameObject	root;
		[SerializeField] public  Transform	transform;
		[SerializeField] private UISprite	sprite;
		
		public void Init()
		{
			root.SetActive(false);
		}
		public void SetActive(bool active)
		{
			root.SetActive(active);
		}

		//public
		public void Set(BattleTutorial ev)
		{
			SetActive(ev.isDispArrow);
			if( ev.isDispArrow ) {
				transform.localPosition    = Vector3Extensions.FlipY(new Vector3(ev.arrowPositionX, ev.arrowPositionY, transform.localPosition.z));
				// The data angle is mirrored, so arrowAngle 90 becomes a z rotation of 270.
				transform.localEulerAngles = new Vector3(0.0f, 0.0f, 360-ev.arrowAngle);
			}
		}
	};

	[System.Serializable] public class Navi
	{
		[SerializeField] private TalkPlateDatabase		talkPlateDatabase;
		[SerializeField] private UITexture				texture;
		[SerializeField] private GameObject 			naviRoot;
		private UISprite								sprite;
		private TalkPlateInfo							info;
		private TalkPlateDatabase.TextureLoader			textureLoader;

		public IEnumerator Preload()
		{
			var downloader = TalkPlateDatabase.Download();
			// Polls once per frame, and on error the serialized talkPlateDatabase is kept.
			while( downloader.isDone == false ) { yield return null; }
			if(string.IsNullOrEmpty(downloader.error) == false) { yield break; }
			this.talkPlateDatabase = downloader.result;
		}

		public void Init()
		{
			CreateMaterial();
			texture.enabled = false;
		}

		void CreateMaterial()
		{
			// Each Init gives the texture a new material, and the texture stays hidden until a
			// loader finishes.
			texture.material = new Material(Shader.Find("Unlit/Transparent Colored"));
		}

		public void SetActive(bool active)
		{
		}

		public void Set(BattleTutorial ev)
		{
			SetActive(true);
			
			// 0未満:固定画像 それ以外:台詞画像
			int naviId = ev.naviId;
			// Negative ids pick a fixed character through -naviId-1, so -1 maps to index 0 and -3
			// to index 2. Other ids start an asynchronous texture load that UpdateTextureLoader
			// finishes.
			if(naviId < 0)                 { SetSprite((NaviCharacter)(-naviId-1)); }
			else {
				info = talkPlateDatabase.GetInfo(naviId);
				textureLoader = info.CreateLoader();
			}
		}

		public void Update()
		{
			UpdateTextureLoader();
		}

		void UpdateTextureLoader()
		{
			// ローダ無し
			if(textureLoader == null) {
				return;
			}
			// まだ
			if(textureLoader.isDone == false) {
				return;
			}

			// ローダから直接取る
			if(sprite) { sprite.enabled = false; }
			texture.enabled = true;
			texture.mainTexture  = textureLoader.result;
			texture.uvRect       = info.GetRect(texture.mainTexture.width, texture.mainTexture.height);
			textureLoader        = null;
		}

		bool CreateSprite()
		{
			// Loads the prefab from Resources, parents it under naviRoot with an identity local
			// transform and caches its sprite, and returns false when the prefab is missing.
			var prefab = Resources.Load("Navi/Navigator", typeof(NaviSprite));
			if(prefab == null) {
				return false;
			}
			var instance = Object.Instantiate(prefab) as NaviSprite;
			sprite = instance.sprite;
			instance.transform.parent        = naviRoot.transform;
			instance.transform.localPosition = Vector3.zero;
			instance.transform.localScale    = Vector3.one;
			instance.transform.localRotation = Quaternion.identity;
			return true;
		}

		void SetSprite(NaviCharacter naviCharacter)
		{
			// 画像が無い
			if(sprite == null && !CreateSprite()) {
				return;
			}
			sprite.enabled  = true;
			texture.enabled = false;

			// An unlisted value keeps the previous sprite name.
			switch(naviCharacter) {
			case NaviCharacter.Bisuke:			sprite.spriteName = "navi_bisuke";		break;
			case NaviCharacter.Mame:			sprite.spriteName = "navi_mame";		break;
			case NaviCharacter.HunterScout:		sprite.spriteName = "navi_annaizyo";	break;
			case NaviCharacter.Gon:				sprite.spriteName = "navi_gon";		break;
			case NaviCharacter.Kirua:			sprite.spriteName = "navi_kirua";		break;
			}
		}
	};

	[SerializeField] private Text		text = new Text();
	[SerializeField] private Frame		frame = new Frame();
	[SerializeField] private Arrow		arrow = new Arrow();
	[SerializeField] private Navi		navi = new Navi();

	private ArrowInfo[] specialSkillCoopArrowInfo = new ArrowInfo[]{
		new ArrowInfo(150, 1020, 0, 50, ArrowInfo.Smooth.Constant, iTween.EaseType.linear),
		new ArrowInfo(360, 840, 0, 50, ArrowInfo.Smooth.Constant, iTween.EaseType.linear),
		new ArrowInfo(570, 840, 0, 50, ArrowInfo.Smooth.Constant, iTween.EaseType.linear),
	};

	/// <summary>
	/// Holds at data point (100,840) for 17 steps, eases in-out cubic to (100,1020) over 23 steps,
	/// holds there for 17, then wraps and jumps back.
	/// </summary>
	private ArrowInfo[] specialUnitChangeArrowInfo = new ArrowInfo[]{
		new ArrowInfo(100, 840, 90, 17, ArrowInfo.Smooth.Constant, iTween.EaseType.linear),
		new ArrowInfo(100, 1020, 90, 23, ArrowInfo.Smooth.Liner, iTween.EaseType.easeInOutCubic),
		new ArrowInfo(100, 1020, 90, 17, ArrowInfo.Smooth.Constant, iTween.EaseType.linear),
	};
}
