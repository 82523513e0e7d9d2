/*
 * Category buttons for a menu: the base class creates the button from a prefab, names its click
 * function and sprites after the category, and moves it between a display root and its cache root.
 * Each subclass picks its sprite name in the constructor, a one-bit Id, a validity check and the
 * tint its color tweens go to.
 */
using UnityEngine;

public abstract class CategoryButtonBase
{
		#region Property

		/// <summary>
		/// Parent the button is created under and returned to by Disable.
		/// </summary>
		public    Transform		CacheRoot		{ get; protected set; }

		public    string		CategorySpriteName	{ get; protected set; }

		public    string		CategoryMarkerName	{ get; protected set; }

		public    UIButtonMessage ButtonMessage       { get; protected set; }

		public    float			SelectScale			{ get; set; }

		public    bool          IsEnable				{ get; set; }

		public abstract int     Id 					{ get; }

		#endregion

		#region Constant

		/// <summary>
		/// Each value is a distinct bit, so Ids can be combined into a mask.
		/// </summary>
		[System.Flags]
		protected enum InternalId
		{
				Menu = 1 << 0,
				Mission = 1 << 1,
				Special = 1 << 2,
				Arena = 1 << 3,
				Hunter = 1 << 4,
				Treasure = 1 << 5,
		}

		/// <summary>
		/// Member names become sprite and function name suffixes through Enum.GetName.
		/// </summary>
		protected enum SpriteType
		{
				Mission,
				Arena,
				Menu,
				Special,
				Hunter,
				Treasure
		}

		protected enum MarkerType
		{
				None,
				Arena,
				Menu
		}

		private const string    PREFIX_FUNCTION_NAME = "OnClickButton";
		private const string    PREFIX_CATEGORY_NAME = "Category";
		private const string    SUFFIX_CATEGORY_FONT = "_font";
		private const string    CATEGORY_BASE_NAME = "_base";

		#endregion

		#region Constructor

		protected CategoryButtonBase() {}

		public CategoryButtonBase(UnityEngine.Transform cacheTransform)
		{
				CacheRoot = cacheTransform;
		}

		#endregion

		#region Method

		/// <summary>
		/// Needs CategorySpriteName set first, as the constructors do. For Menu the click function
		/// is OnClickButtonMenu and the sprites CategoryMenu and CategoryMenu_font.
		/// </summary>
		public void SetButton(GameObject eventTarget, GameObject buttonPrefab)
		{
				ButtonMessage = buttonPrefab.Instantiate<UIButtonMessage>(CacheRoot);
				ButtonMessage.target = eventTarget;
				ButtonMessage.functionName = PREFIX_FUNCTION_NAME + CategorySpriteName;
				// Relies on the prefab holding at least three UISprites; the second and third in
				// hierarchy order get the category and font sprites.
				var sprites = ButtonMessage.GetComponentsInChildren<UISprite>();
				sprites[1].spriteName = PREFIX_CATEGORY_NAME + CategorySpriteName;
				sprites[2].spriteName = PREFIX_CATEGORY_NAME + CategorySpriteName + SUFFIX_CATEGORY_FONT;
				// Every color tween under the button ends at this category's effect color.
				foreach (var t in ButtonMessage.GetComponentsInChildren<TweenColor>())
				{
						t.to = EffectColor();
				}
		}

		public abstract bool CheckValid();

		public abstract Color EffectColor();

		protected void SetSpriteName(SpriteType type)
		{
				CategorySpriteName = System.Enum.GetName(typeof(SpriteType), type);
		}

		/// <summary>
		/// Resets the selection scale to 1 and reparents the button under rootButton.
		/// </summary>
		public void Enable(Transform rootButton, Transform rootMarker)
		{
				SelectScale = 1.0f;
				SetButtonParent(rootButton);
		}

		public void Disable()
		{
				ButtonMessage.transform.parent = CacheRoot;
		}

		private void SetButtonParent(Transform rootObject)
		{
				CYSAREX.Utility.SetParentIdentity(rootObject.gameObject, ButtonMessage.gameObject);
		}

		public void SetButtonPosition(Vector3 localPosition)
		{
				ButtonMessage.transform.localPosition = localPosition;
		}

		public void SetButtonScale(Vector3 localScale)
		{
				ButtonMessage.transform.localScale = localScale;
		}

		#endregion
}

public class CategoryMenu : CategoryButtonBase
{
		#region Constructor

		public CategoryMenu(Transform cacheTransform) : base(cacheTransform)
		{
				// Sets the sprite name here so it is ready before SetButton builds the function
				// and sprite names.
				SetSpriteName(SpriteType.Menu);
		}

		#endregion

		#region Property

		public override int Id { get { return (int)InternalId.Menu; } }

		#endregion

		#region Method

		public override bool CheckValid()
		{
				return true;
		}

		public override Color EffectColor()
		{
				// Light blue tint at alpha 204/255, about 0.8; Mission, HxM and Treasure use the
				// same, Special and Arena a light red.
				return new Color(0.75f, 0.75f, 1.0f, 204f / 255f);
		}

		#endregion
}

public class CategorySpecial : CategoryButtonBase
{
		#region Constructor

		public CategorySpecial(Transform cacheTransform) : base(cacheTransform)
		{
				SetSpriteName(SpriteType.Special);
		}

		#endregion

		#region Property

		public override int Id { get { return (int)InternalId.Special; } }

		#endregion

		#region Method

		public override bool CheckValid()
		{
				return true;
		}

		public override Color EffectColor()
		{
				// Light red tint, same alpha as the others.
				return new Color(1.0f, 0.75f, 0.75f, 204f / 255f);
		}

		#endregion
}

public class CategoryMission : CategoryButtonBase
{
		#region Constructor

		public CategoryMission(Transform cacheTransform) : base(cacheTransform)
		{
				SetSpriteName(SpriteType.Mission);
		}

		#endregion

		#region Property

		public override int Id { get { return (int)InternalId.Mission; } }

		#endregion

		#region Method

		public override bool CheckValid()
		{
				return true;
		}

		public override Color EffectColor()
		{
				return new Color(0.75f, 0.75f, 1.0f, 204f / 255f);
		}

		#endregion
}

public class CategoryArena : CategoryButtonBase
{
		#region Constructor

		public CategoryArena(Transform cacheTransform) : base(cacheTransform)
		{
				SetSpriteName(SpriteType.Arena);
		}

		#endregion

		#region Property

		public override int Id { get { return (int)InternalId.Arena; } }

		#endregion

		#region Method

		public override bool CheckValid()
		{
				// Valid only while GlobalObject reports ValidArena; every category except Arena
				// and HxM always returns true.
				return GlobalObject.instance.ValidArena;
		}

		public override Color EffectColor()
		{
				return new Color(1.0f, 0.75f, 0.75f, 204f / 255f);
		}

		#endregion
}

public class CategoryHxM : CategoryButtonBase
{
		#region Constructor

		public CategoryHxM(Transform cacheTransform) : base(cacheTransform)
		{
				// Uses the Hunter sprite, so its sprites are CategoryHunter and
				// CategoryHunter_font and its click function OnClickButtonHunter.
				SetSpriteName(SpriteType.Hunter);
		}

		#endregion

		#region Property

		public override int Id { get { return (int)InternalId.Hunter; } }

		#endregion

		#region Method

		public override bool CheckValid()
		{
				// Valid only while GlobalObject reports IsOpenHxM.
				return GlobalObject.instance.IsOpenHxM;
		}

		public override Color EffectColor()
		{
				return new Color(0.75f, 0.75f, 1.0f, 204f / 255f);
		}

		#endregion
}

public class CategoryTreasure : CategoryButtonBase
{
		#region Constructor

		public CategoryTreasure(Transform cacheTransform) : base(cacheTransform)
		{
				SetSpriteName(SpriteType.Treasure);
		}

		#endregion

		#region Property

		public override int Id { get { return (int)InternalId.Treasure; } }

		#endregion

		#region Method

		public override bool CheckValid()
		{
				return true;
		}

		public override Color EffectColor()
		{
				return new Color(0.75f, 0.75f, 1.0f, 204f / 255f);
		}

		#endregion
}
