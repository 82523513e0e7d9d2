/*
 * Runs the evolution-mix edit screen, the mix and evolution effect sequence, and the
 * enhancement-mix result screen as pages of HomeManager, all sharing state held on hm such as
 * evoType, selectedUnits, mixBasePrevMemberInfo and evoMixData. The edit page fills material
 * icons, cost and the confirm button from the page chosen by hm.evoType, and switches type through
 * a chain of per-frame steps stored in m_changeUpdate. The effect page waits for character
 * textures to load, then runs a frame-counted phase machine that drives an additively loaded
 * Training or Awakening scene. It finishes by transiting to a result page, and the enhancement
 * result page unloads the Training scene and returns to EditStrMix.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using static AppNet;
using LorriRix.Gacha;

public partial class HomeManager : CYSAREX.Singleton<HomeManager>
{
	// 配下クラス
	private partial class PageEditEvoMix : Home.PageBase
	{
		#region Func
		/// <summary>
		/// Works in three passes over every slot: reset each icon, count the owned copies of each
		/// recipe unit, then apply member, face and favorite state while rebuilding
		/// hm.selectedUnits. Slots at or past recipes.Length are cleared, so with 3 recipe ids and
		/// 5 slots, slots 3 and 4 show empty.
		/// </summary>
		private void SettingIcons(EvoMixPageBase page)
		{
			// レシピデータ取得
			var recipes = page.GetRecipe();

			for (int i = 0; i < units.Length; i++)
			{

				// アイコン設置するってデフォ
				units[i].SetCharaType(false, -2);
				// 究極進化かどうか
				units[i].IsUltimate = hm.evoType == JobType.Ultimate;

				// ユニットの絵をセット
				if (i < recipes.Length)
				{
					units[i].SetCharaType(false, recipes[i]);
					units[i].info = string.Empty;
				}
				else
				{
					// ユニットの絵をクリア
					units[i].ClearCharaType();
					units[i].info = string.Empty;
				}

				// レベルデフォルト値
				units[i].level = -1;
				// 所持数リセット
				recipeCounts[i] = 0;
				haveLabels[i].text = string.Empty;
			}

			recipeMembers = new MemberInfo[5];

			// ユニット所持数
			for (int i = 0; i < units.Length; i++)
			{
				recipeCounts[i] = 0;
				if (i >= recipes.Length)
					continue;
				// Counts every owned member whose unitId matches, so repeated ids in a recipe each
				// get the full count: recipe [10,10] with three owned copies of 10 gives 3 in both
				// slots.
				foreach (MemberInfo info in go.playerInfo.members.Values)
				{
					if (info.unitId == recipes[i])
						recipeCounts[i]++;
				}
			}

			// メンバー情報
			recipeMembers = page.GetRecipeMember();
			// 表情が変わるかどうか
			bool[] facesEnabled = page.GetRecipeEnabled();

			// Refilled only with non-null recipe members, in slot order, so its count can be below
			// recipes.Length; the effect page later pads it with -1 up to five entries.
			hm.selectedUnits.Clear();
			for (int i = 0; i < units.Length; i++)
			{
				if (i >= recipes.Length)
				{
					//	素材で使われていないとこはデフォルトの表情
					units[i].IsHaveUnit(true);
					units[i].SetFavorite(false);
				}
				else
				{
					//	素材で使われているところはメンバー情報
					haveLabels[i].text = string.Format(hm.go.homeStringList.GetString(HomeEvoMixEnum.Tab_UnitHaveInfo), recipeCounts[i]);
					// A null member means no owned unit fills this material, so the icon shows as
					// not owned.
					if (recipeMembers[i] == null)
					{
						units[i].IsHaveUnit(false);
						units[i].SetFavorite(false);
					}
					else
					{
						hm.selectedUnits.Add(recipeMembers[i]);
						// facesEnabled and recipeMembers are read with the same index as recipes,
						// so both must be at least as long as the recipe.
						units[i].IsHaveUnit(facesEnabled[i]);
						units[i].SetFavorite(go.playerInfo.isFavoriteUnit(recipeMembers[i].no));
					}
				}
			}
		}

		/// <summary>
		/// The "#,0" format adds group separators, so 12345 shows as "12,345" with the current
		/// culture's separator. The cost turns red only when money is strictly below it, so equal
		/// money stays white.
		/// </summary>
		private void SettingJenny(EvoMixPageBase page)
		{
			// 文字列は整形
			int value = page.GetJenny();
			hm.evoMixData.erwManager.ringValue = value.ToString("#,0");
			hm.evoMixData.erwManager.ringValueColor = go.playerInfo.money < value ? Color.red : Color.white;
		}

		/// <summary>
		/// Sums rare over the recipe unit ids, looking each one up with go.GetUnit; an empty array
		/// gives 0, and rarities 3 and 4 give 7.
		/// </summary>
		private int GetRecipeTotalRare(int[] recipes)
		{
			int rarity = 0;
			foreach (int sw in recipes)
			{
				Unit unit = go.GetUnit(sw);
				rarity = rarity + unit.rare;
			}
			return rarity;
		}

		/// <summary>
		/// Stores the page's check result in evoMixData.evoChecker, and only EvoCheck.OK makes the
		/// button usable. When not usable, the handler name becomes "None", so the press sends no
		/// confirm message, and the sprite is grayed.
		/// </summary>
		private void CheckRecipe(EvoMixPageBase page)
		{
			// 判定
			hm.evoMixData.evoChecker = page.GetEvoCheckType();
			bool usable = hm.evoMixData.evoChecker == EvoCheck.OK;

			// ボタン制御
			UIButtonMessage okButton = hm.evoMixData.okButtonSprite.transform.parent.GetComponent<UIButtonMessage>();
			okButton.functionName = !usable ? "None" : "OnPressEditEvoMixOk";
			okButton.seName = (SeName)(!usable ? 2 : 1);
			hm.evoMixData.okButtonSprite.color = !usable ? Color.gray : okButtonColor;

			// ON、OFF で進化交換、変異転生の背景を変える
			hm.evoMixData.okButtonSprite.spriteName = pages[(int)hm.evoType].GetOkButtonName();

			UILabel okLabel = okButton.gameObject.GetComponentInChildren<UILabel>();
			okLabel.text = pages[(int)hm.evoType].GetOkButtonText();

			// 条件判定テキストの指定
			hm.evoMixData.erwManager.CheckText = !usable ? GetEvoCheckResultText(hm.evoMixData.evoChecker) : hm.go.homeStringList.GetString(HomeEvoMixEnum.Tab_EvoSuccuces);
			hm.evoMixData.erwManager.CheckColor = !usable ? Color.red : Color.white;
		}

		/// <summary>
		/// 編成の中にいるユニットと現在編集している進化素材のリストを照らし合わせて、禁止に引っかかっていないかどうかチェック
		/// </summary>
		public void CheckInDeckBaseUnitEvolveFromUnitToMaterial()
		{
			// 編成の中にいるユニットが引っかかる禁止属性かどうか確認 育成交換の編集しているユニットを編成に入れていない場合、編成の中にいるので、チェックをかいくぐる可能性がある
			int baseUnitId = hm.editMixBaseMemberInfo.unitId;
			// The result unit is evo2Id for ultimate evolution, degId for degeneracy and evoId for every other kind.
			int evoId = (hm.evoType == JobType.Ultimate) ? go.GetUnit(baseUnitId).evo2Id : (hm.evoType == JobType.Degeneracy) ? go.GetUnit(baseUnitId).degId : go.GetUnit(baseUnitId).evoId;
			// Only overwrites evoChecker when the resulting unit can be used as a material and the
			// base member sits in a deck. It does not touch the button or check text, so the
			// button state CheckRecipe already set stays as it was.
			Unit targetUnit = go.GetUnit(evoId);
			// targetUnitが進化素材に使われるかどうか
			if (targetUnit.IsEvoMaterial == false && targetUnit.IsStrMaterial == false && targetUnit.IsEvo2Material == false)
				return;

			// 所属している編成があるか
			if (!go.IsInAnyDeck(hm.editMixBaseMemberInfo))
				return;

			// 進化素材に使われるユニットが所属編成にいる場合はエラー
			hm.evoMixData.evoChecker = EvoCheck.IN_DECK_BASE_UNIT_FROM_UNIT_TO_MATERIAL;
		}

		/// <summary>
		/// Slides the panels in from the right; the change button tween runs only when isEvoMulti
		/// is set. Clearing m_update afterwards stops Update from calling the main procedure again.
		/// </summary>
		private void OpenPage()
		{
			// トゥイーン 右からスライド
			tDetail2.SetStartIn(Tween.Type.Right);
			recipeTween.SetStartIn(Tween.Type.Right);
			okButtonTween.SetStartIn(okButtonTween.type);	// 確定ボタン
			if (isEvoMulti)
			{
				cbTween.SetStartIn(Tween.Type.Top);			// 変異転生ボタン
			}

			// trueのトゥイーン
			IsOnTween(true);
			hm.evoMixData.arrowRoot.GetComponent<Tween>().isOn = pages[(int)hm.evoType].IsOnArrowTween();

			m_update = null;
		}

		// 状態を更新
		public void ChengePhase()
		{
			// A press is ignored while a change chain is still running.
			if (m_changeUpdate != null)
				return;

			hm.evoType = GetNextPhase(hm.evoType);
			hm.telop.SetMessage(this.GetMessage());

			// Hides the panels, including the base detail button because this is not a page
			// change.
			EvoChangeTweenActive(false, false);

			go.PlaySe(SeName.button_select);

			// Starts the chain, one step per Update: ChangeUpdate waits for tDetail2 to hide,
			// ReSettingEvoCharacter shows the new result unit, ReSettingRecipe rebuilds icons and
			// checks, and ReSetOtherSetting shows the panels again and ends the chain.
			m_changeUpdate = ChangeUpdate;

			bool enough = pages[(int)hm.evoType].GetEvoEnoughMaterial() == EvoCheck.OK;
			EvoDetail.Instance.SetEnoughMaterialFlag(enough);
		}

		/// <summary>
		/// Steps the page index forward with wraparound at pages.Count (index 2 of 3 pages goes to
		/// 0) and returns the first page whose IsEvoEnabled is true. The exit check compares
		/// against hm.evoType, and every caller passes hm.evoType, so after a full cycle with no
		/// enabled page it returns the type it was given.
		/// </summary>
		private AppNet.JobType GetNextPhase(AppNet.JobType nowType)
		{
			var nowPageType = (int)nowType;
			bool isSuccess = false;
			while (!isSuccess)
			{
				nowPageType = (int)Mathf.Repeat(nowPageType + 1, pages.Count);

				if (pages[nowPageType].IsEvoEnabled())
					isSuccess = true;

				if (nowPageType == (int)hm.evoType && isSuccess == false)
					return nowType;
			}

			return (AppNet.JobType)nowPageType;
		}
		
		/// <summary>
		/// Waits until the result-unit panel tween is off, then releases that panel's texture and
		/// deactivates it before moving on.
		/// </summary>
		private void ChangeUpdate()
		{
			if (IsActivePage())
				return;

			if (!tDetail2.isOn)
			{
				// アクティブOFF
				hm.evoMixData.evoUnitDetail.enabled = false;
				hm.evoMixData.evoUnitDetail.UnloadCharaTexture();
				tDetail2.gameObject.SetActive(false);

				m_changeUpdate = ReSettingEvoCharacter;
			}
		}

		/// <summary>
		/// Takes two frames: the first reactivates the deactivated panel and returns, and the next
		/// one fills it with the new type's result member.
		/// </summary>
		private void ReSettingEvoCharacter()
		{
			// アクティブOFFのときはアクティブオン
			if (!tDetail2.gameObject.activeSelf)
			{
				tDetail2.gameObject.SetActive(true);
				return;
			}

			// 進化後のキャラを表示
			EvoDetail.Instance.SetJobType(hm.evoType);
			EvoDetail.Instance.DetailReSet(pages[(int)hm.evoType].GetEvoMemverInfo());

			// 次の処理へ
			m_changeUpdate = ReSettingRecipe;
		}

		/// <summary>
		/// The recipe field is set first because MaterialGetInfo later reads it for materials that
		/// are not owned.
		/// </summary>
		private void ReSettingRecipe()
		{
			// レシピデータ取得
			recipe = pages[(int)hm.evoType].GetRecipe();
			// アイコン設定
			SettingIcons(pages[(int)hm.evoType]);
			// ジェニー設定
			SettingJenny(pages[(int)hm.evoType]);
			// 確定してもいいかチェック
			CheckRecipe(pages[(int)hm.evoType]);	

			// 次の処理へ
			m_changeUpdate = ReSetOtherSetting;
		}

		/// <summary>
		/// The arrow tween is set here because EvoChangeTweenActive only writes it when turning
		/// panels off.
		/// </summary>
		private void ReSetOtherSetting()
		{
			hm.evoMixData.erwManager.SetType(hm.evoType);
			EvoChangeTweenActive(true, false);

			hm.evoMixData.arrowRoot.GetComponent<Tween>().isOn = pages[(int)hm.evoType].IsOnArrowTween();

			m_changeUpdate = null;
		}

		/// <summary>
		/// Both detail panels' tween-out callbacks call this, and only every second call tears
		/// down. The first call just raises isDestroy, so teardown waits for both panels.
		/// </summary>
		private void DestroyPage()
		{
			// フラグがOFFの場合(最初の一回目のみ)
			if (!isDestroy)
			{
				// フラグをONに
				isDestroy = true;
				return;
			}

			ResetStates();

			// アイコン削除
			DestroyIcons();
		}
		/// <summary>
		/// Lowers isDestroy so the next close again needs two calls, and drops the tween
		/// references. After this, UpdateChangeButton returns early because changeButton is null.
		/// </summary>
		private void ResetStates()
		{
			// フラグを戻す
			isDestroy = false;

			tDetail = null;
			tDetail2 = null;
			changeButton = null;
			recipeTween = null;
			cbTween = null;
			okButtonTween = null;
			baseDetailButtonTween = null;
		}

		/// <summary>
		/// アイコンの削除
		/// </summary>
		private void DestroyIcons()
		{
			// 子の削除
			var erwRoot = hm.evoMixData.erwManager.Root;
			// Walks the children from the last index down to 0 while destroying them.
			for (int i = erwRoot.childCount - 1; i >= 0; i--)
				UnityEngine.Object.Destroy(erwRoot.GetChild(i).gameObject);

			// 配列のオブジェクトクリア
			units = null;
			haveLabels = null;

			// ヒエラルキーの解放
			erwRoot = null;
		}

		// 判定が不成功になった原因のテキスト
		private string GetEvoCheckResultText(EvoCheck checker)
		{
			// Maps each failure code to its message; any other value, OK included, falls through
			// to the unknown-error text.
			switch (checker)
			{
				case EvoCheck.NOT_BASEUNIT_LEVEL_MAX:
					return hm.go.homeStringList.GetString(HomeEvoMixEnum.Tab_NotBaseUnitLvMax);

				case EvoCheck.NOT_MONEY:
					return hm.go.homeStringList.GetString(HomeEvoMixEnum.Tab_NoMoney);

				case EvoCheck.SHORTAGE_MATERIAL:
					return hm.go.homeStringList.GetString(HomeEvoMixEnum.Tab_ShortageMaterial);

				case EvoCheck.USE_MATERIAL_DECK:
					return hm.go.homeStringList.GetString(HomeEvoMixEnum.Tab_UseMaterialInDeck);

				case EvoCheck.USE_MATERIAL_FAVORITE:
					return hm.go.homeStringList.GetString(HomeEvoMixEnum.Tab_UseMaterialFavorite);

				case EvoCheck.NOT_MATERIAL_LEVEL_MAX:
					return hm.go.homeStringList.GetString(HomeEvoMixEnum.Tab_NotMaterialLvMax);

				case EvoCheck.IN_DECK_BASE_UNIT_FROM_UNIT_TO_MATERIAL:
					return hm.go.homeStringList.GetString(HomeEvoMixEnum.Tab_InDeckBaseUnitEvolFromUnitToMaterial);
			}
			return go.homeStringList.GetString(HomeEvoMixEnum.UnknownError);
		}

#endregion

		#region System

		public override void Update()
		{
			// The base update runs before this page's own steps. Within a frame the main procedure
			// then runs before the change chain.
			base.Update();
			
			//	TweenのOnが切り替わったとき
			if (isOnChanged && isOn)
			{
				//	次の画面のOnを更新
				IsOnTween(false);
			}

			//	メインとなるProcedureが動いているとき
			if ( m_update != null)
				m_update();

			//	Changeの処理が動いているとき
			if (m_changeUpdate != null)
				m_changeUpdate();

			//	Tweenが終わったタイミングで処理を呼ぶ
			if (isOnChanged && !isOn)
			{
				// Callbacks are registered on the frame the page turns off. Each one disables its
				// detail view, releases its texture, clears itself and calls DestroyPage, so the
				// second one to finish does the teardown.
				if (tDetail)
					tDetail.callWhenTweenOut = () =>
					{
						var bud = hm.evoMixData.baseUnitDetail;
						bud.enabled = false;
						bud.UnloadCharaTexture();

						tDetail.callWhenTweenOut = null;

						DestroyPage();
					};

				if (tDetail2)
					tDetail2.callWhenTweenOut = () =>
					{
						var eud = hm.evoMixData.evoUnitDetail;
						eud.enabled = false;
						eud.UnloadCharaTexture();
						
						tDetail2.callWhenTweenOut = null;

						DestroyPage();
					};

				// Passed as a page change, so the base detail button tween is left as it is.
				EvoChangeTweenActive(false, true);
			}

			// 常に呼ぶ(isOn)
			if (isOn)
				UpdateChangeButton();
		}

		/// <summary>
		/// 配列からTransitionに登録しているすべてのTweenを設定
		/// </summary>
		/// <param name="isOn">切り替えるbool値</param>
		private void IsOnTween(bool isOn)
		{
			foreach (var tween in tweens)
				tween.isOn = isOn;
		}

		/// <summary>
		/// 特定のTweenを変更
		/// </summary>
		/// <param name="_isOn">切り替えるbool値</param>
		/// <param name="_changePage">ページ変更かどうか</param>
		private void EvoChangeTweenActive(bool _isOn, bool _changePage)
		{
			// All four tween references must be set, since ResetStates nulls them.
			tDetail2.isOn = _isOn;
			recipeTween.isOn = _isOn;
			cbTween.isOn = _isOn;
			okButtonTween.isOn = _isOn;

			if (!_isOn)
			{
				//trueのときはreSetSettingの中で切り替えが起こる
				hm.evoMixData.arrowRoot.GetComponent<Tween>().isOn = _isOn;
			}

			// ページ切り替えじゃなかったら
			if (!_changePage)
				baseDetailButtonTween.isOn = _isOn;
		}

		/// <summary>
		/// 進化交換or変異転生ボタン表示の更新
		/// </summary>
		private void UpdateChangeButton()
		{
			// Does its work only on the frame cbTween.IsActive differs from the cached
			// isChangeButtonActive. The collider is off while the tween is moving, so the button
			// can't be pressed mid-animation.
			if (changeButton == null)
				return;
			if (cbTween.IsActive == isChangeButtonActive)
				return;
			isChangeButtonActive = cbTween.IsActive;
			changeButton.GetComponent<BoxCollider>().enabled = !cbTween.IsActive;

			var sprites = changeButton.GetComponentsInChildren<UISprite>();
			UISprite main = null;
			UISprite sub = null;
			// Sprites are picked by child name; if several share a name, the last one found is
			// kept.
			foreach (UISprite sprite in sprites)
			{
				switch (sprite.name)
				{
				case "Back Ground":
					sub = sprite;
					break;
				case "Font Sprite":
					main = sprite;
					break;
				}
			}
			
			if (sub != null)
			{
				// ボタンに変異転生を適用
				var nowTypeColor = GetChangeButtonColor(cbTween, hm.evoType);
				// Halves each color channel and forces alpha to 1, so (1, 0.8, 0.4) becomes (0.5,
				// 0.4, 0.2) with alpha 1.
				var updateTypeColor = nowTypeColor * 0.5f;
				updateTypeColor.a = 1f;
				
				sub.color = !cbTween.IsActive ? nowTypeColor : updateTypeColor;
				// The background sprite is swapped to the next type's image only once the tween is
				// idle and off.
				if (!cbTween.IsActive && !cbTween.isOn)
				{
					// 変更後の背景テクスチャに変更
					sub.spriteName = pages[(int)GetNextPhase(hm.evoType)].GetChangeButtonBGName();
				}
			}

			// The font sprite changes only when the tween is neither on nor moving.
			if (cbTween.isOn || cbTween.IsActive)
				return;

			if (main != null)
			{
				// 変更後のフォント
				main.spriteName = pages[(int)GetNextPhase(hm.evoType)].GetChangeButtonFontName();
			}
			
		}

		/// <summary>
		/// For Ultimate the ultimate color shows while the tween is on, and for Normal the colors
		/// are swapped. Every other type gets the evolution color.
		/// </summary>
		private Color GetChangeButtonColor(Tween btnTween, JobType nextType)
		{
			switch (nextType)
			{
			case JobType.Ultimate:
				return btnTween.isOn ? ULT_EVO_BTN_COLOR : EVO_BTN_COLOR;
			case JobType.Normal:
				return btnTween.isOn ? EVO_BTN_COLOR : ULT_EVO_BTN_COLOR;
			default:
				return EVO_BTN_COLOR;
			}
		}

		/// <summary>
		/// ボタン画像・テキストを上書きで更新
		/// </summary>
		/// <param name="type">育成交換 or 変異転生</param>
		private void ResetChangeButton(JobType type)
		{
			if (changeButton == null)
				return;

			// Unlike UpdateChangeButton, this writes to both sprites without null checks, so the
			// button must have children named "Back Ground" and "Font Sprite".
			var sprites = changeButton.GetComponentsInChildren<UISprite>();
			UISprite main = null;
			UISprite sub = null;
			foreach (UISprite sprite in sprites)
			{
				switch (sprite.name)
				{
				case "Back Ground":
					sub = sprite;
					break;
				case "Font Sprite":
					main = sprite;
					break;
				}
			}
			
			// ボタンの背景
			sub.spriteName = pages[(int)GetNextPhase(hm.evoType)].GetChangeButtonBGName();
			sub.MakePixelPerfect();

			// ボタンのフォント
			main.spriteName = pages[(int)GetNextPhase(hm.evoType)].GetChangeButtonFontName();
			main.MakePixelPerfect();
		}
		
		/// <summary>
		/// Finds the pressed slot by reference and ignores slots whose charaType is 0 or less. For
		/// a match it stores the slot index and arms the long press with its callback.
		/// </summary>
		public void PressUnit(MUnit unit)
		{
			if (IsActivePage())
				return;

			for (int i = 0; i < units.Length; i++)
			{
				if (units[i] != unit)
					continue;

				if (units[i].charaType <= 0)
					return;

				hm.editMixSelectedIndex = i;
				hm.isLongPressStart = true;
				hm.longPressCallBack = hm.OnLongPressSelectEditEvoMixUnit;
				break;
			}
		}

		/// <summary>
		/// Unlike PressUnit, a match does not end the loop, and the message is sent even if no slot
		/// matched. In that case editMixSelectedIndex keeps its earlier value; an empty matched
		/// slot returns before sending.
		/// </summary>
		public void ClickUnit(MUnit unit)
		{
			if (IsActivePage())
				return;

			for (int i = 0; i < units.Length; i++)
			{
				if (units[i] != unit)
					continue;

				if (units[i].charaType <= 0)
					return;

				hm.editMixSelectedIndex = i;
			}

			hm.gameObject.SendMessage("OnLongPressSelectEditEvoMixUnit");
		}

		/// <summary>
		/// 素材MemberInfoの取得。リストを取得するのではく、選択時のみ使用すべき
		/// </summary>
		/// <param name="recipeIndex"></param>
		/// <returns></returns>
		public MemberInfo MaterialGetInfo(int recipeIndex)
		{
			// An index at or past recipeMembers.Length gives null. An owned material returns its
			// member, and a missing material in a filled slot gets a new MemberInfo built from -1,
			// the recipe id and 1.
			if (recipeMembers.Length <= recipeIndex)
			{
				return null;
			}

			if (recipeMembers[recipeIndex] != null)
			{
				return recipeMembers[recipeIndex];
			}
			else
			{
				// 不足素材の場合
				if (units[recipeIndex].charaType <= 0)
					return null;

				return new MemberInfo(-1, recipe[recipeIndex], 1);
			}
		}
		
		/// <summary>
		/// The back mode makes the unit detail screen return to EditEvoMix.
		/// </summary>
		public void OpenUnitDetail(MemberInfo info)
		{
			if (info == null)
				return;

			isDetail = true;

			// 選択したユニットのMemberInfoを状態を通して取得
			hm.unitDetailMemberInfo = info;
			hm.unitDetailBackTransitMode = TransitMode.EditEvoMix;
			hm.TransitTo(TransitMode.UnitDetail);

			go.PlaySe(SeName.button_select);
		}

		/// <summary>
		/// UIボタン専用のユニット詳細開く
		/// </summary>
		public void OpenEvoUnitDetail()
		{
			isDetail = true;

			// Shows the result member of the page for the current hm.evoType.
			var info = pages[(int)hm.evoType].GetEvoMemverInfo();

			hm.unitDetailMemberInfo = info;
			hm.unitDetailBackTransitMode = TransitMode.EditEvoMix;
			hm.TransitTo(TransitMode.UnitDetail);

			go.PlaySe(SeName.button_select);
		}
		#endregion
	}

	// 配下クラス
	private class PageEventMix : Home.PageBase
	{
		#region Var
		/// <summary>
		/// Start branches on this value, so ChangePhase must set StrMix1Start or EvoMix1Start
		/// before the page starts.
		/// </summary>
		private Phase phase;
		/// <summary>
		/// Reset to 0 by ChangePhase and raised before the switch, so the first frame in a phase
		/// sees 1.
		/// </summary>
		private int phaseFrame;
		private int rotate;
		private float radius;
		private Attacker baseUnit;
		/// <summary>
		/// Passed to TrainingPlay as the success index; Start sets it from the server bonus for
		/// enhancement and to 3 for evolution.
		/// </summary>
		private int succeededIndex = 0;
		private bool isCharaLoad = false;
		/// <summary>
		/// One flag per texture load; Update holds the effect until every flag is true.
		/// </summary>
		private List<bool> isLoadList = new List<bool>();
		#endregion
		
		#region Func
		public PageEventMix(HomeManager hm, Transform root) : base(hm, root) { }
		
		public enum Phase
		{
			StrMix1Start,
			StrMix1FadeOut,
			StrMix1LoadEnd,
			StrMix1FadeIn,
			StrMix1Gather,
			StrMix1WhiteOut,
			StrMix1WhiteIn,
			StrMix1Wait,
			StrMix2Start,
			EvoMix1Start,
			EvoMix1FadeOut,
			EvoMix1LoadEnd,
			EvoMix1FadeIn,
			EvoMix1Gather,
			EvoMix1WhiteOut,
			EvoMix1WhiteIn,
			EvoMix2Start,
		}

		public void ChangePhase(Phase phase)
		{
			this.phase = phase;
			phaseFrame = 0;
		}

		/// <summary>
		/// 指定した演出中かどうかを返す
		/// </summary>
		/// <param name="transitMode"></param>
		/// <returns></returns>
		public override bool isOnTransitMode(TransitMode transitMode)
		{
			return (transitMode == TransitMode.EventMix || transitMode == TransitMode.EventEvo);
		}

		/// <summary>
		/// 情報テロップの文字列を取得
		/// </summary>
		/// <returns></returns>
		public override string GetMessage()
		{
			return GetTransitMessage(go.transitMode);
		}

		public string GetTransitMessage(TransitMode mode)
		{
			string message = string.Empty;
			switch (mode)
			{
				case TransitMode.EventMix:
					message = hm.go.homeStringList.GetString(HomeStrMixEnum.Telop_Effect);
					break;
				case TransitMode.EventEvo:
					message = hm.go.homeStringList.GetString(HomeEvoMixEnum.Telop_Effect);
					break;
				default:
					message = hm.go.homeStringList.GetString(HomeStrMixEnum.Telop_Effect);
					break;
			}

			return message;
		}

		#endregion
		
		#region System
		
		public override void Start()
		{
			base.Start();

			if (phase == Phase.StrMix1Start)
				go.UnloadCharaTextureAll();
			else
				hm.evoMixData.baseUnitDetail.UnloadCharaTexture();

			// キャラファイルロード開始フラグを降ろす
			isCharaLoad = false;

			// ロードコール変数の初期化
			isLoadList = new List<bool>();
			// Image ids to load: the base unit, its pair unit, and then each material and its pair
			// (pairs only when pairUnitId > 0). Materials are skipped when unitId < 0 and
			// duplicates are skipped, for example base 100, pair 101 and materials 100 and 102
			// give [100, 101, 102].
			List<int> file_num_list = new List<int>();
			int base_pair_id = hm.mixBasePrevMemberInfo.unitId;
			file_num_list.Add(go.units[base_pair_id].imageId);			// 元ユニットのタグ

			file_num_list.Add(go.GetPairUnit(go.units[base_pair_id].pairUnitId).imageId);	// 元ユニットのペア素材のタグ

			for (int j = 0; j < hm.selectedUnits.Count; j++)
			{
				if (hm.selectedUnits[j].unitId < 0)
					continue;
				Unit material_unit = go.units[hm.selectedUnits[j].unitId];

				// 素材のユニットのタグが持っていないものだったら
				if (file_num_list.Contains(material_unit.imageId) == false)
					file_num_list.Add(material_unit.imageId);	// 素材ユニットのタグ

				// 素材ユニットのペア素材のタグが持っていないものだったら
				if (material_unit.pairUnitId > 0)
				{
					Unit pair_unit = go.GetPairUnit(material_unit.pairUnitId);
					if (file_num_list.Contains(pair_unit.imageId) == false)
						file_num_list.Add(pair_unit.imageId);
				}
			}

			for (int i = 0; i < file_num_list.Count; i++)
				isLoadList.Add(false);

			// 足りないタグをロード
			for (int i = 0; i < file_num_list.Count; i++)
			{
				// num is a copy made in each iteration, because the for variable i is one variable
				// shared by every iteration. Each callback therefore marks its own isLoadList
				// slot.
				int num = i;
				hm.StartCoroutine(go.AddCharaTextureCorouitne(file_num_list[i], () =>
				{
					EffectLog.Log("i -> " + i + " : num -> " + num);
					isLoadList[num] = true;
				}));
			}

			if (phase == Phase.StrMix1Start)
			{
				succeededIndex = go.net.resPowerUp.bonus;
			}
			else if (phase == Phase.EvoMix1Start)
			{
				succeededIndex = 3;
			}
		}

		/// <summary>
		/// Until every load flag is true it returns each frame. The frame that finds them all true
		/// still returns, so phases start on the next frame, and only while isOn.
		/// </summary>
		public override void Update()
		{
			base.Update();

			if (!isCharaLoad)
			{
				isCharaLoad = true;
				foreach (var isLoad in isLoadList)
				{
					if (!isLoad)
					{
						isCharaLoad = false;
						return;
					}
				}

				return;
			}

			if (!isOn)
				return;

			phaseFrame++;

			switch (phase)
			{
				// On frame 1 the Training scene is loaded additively if its singleton does not
				// exist yet, and the fade out starts on frame 4.
				case Phase.StrMix1Start:
					if (phaseFrame == 1)
					{
						if (!CYSAREX.Singleton<SceneTraining>.IsExist())
							Application.LoadLevelAdditive("Training");
					}
					if (phaseFrame == 4)
					{
						CYSAREX.Singleton<SceneTraining>.Instance.FadeOut(() =>
						{
							ChangePhase(Phase.StrMix1FadeOut);
								// The UI stays disabled through the effect;
								// PageResultStrMix.PageEnd turns it back on.
								hm.UIEnable = false;
						});
					}
					break;

				case Phase.StrMix1FadeOut:
					// The phase advances only after the asset bundle load and the asset setup
					// callbacks have both finished.
					if (phaseFrame == 1)
					{
						CYSAREX.Singleton<SceneTraining>.Instance.AssetBundleLoad(() =>
						{
							CYSAREX.Singleton<SceneTraining>.Instance.SettingAssetData(() =>
							{
								ChangePhase(Phase.StrMix1LoadEnd);
							}, AssetLoadType.All);
						}, AssetLoadType.All);
					}
					break;

				case Phase.StrMix1LoadEnd:
					if (phaseFrame == 1)
					{
						CYSAREX.Singleton<SceneTraining>.Instance.EffectActiveTrue(null);

						// ベースキャラと、素材になるユニットIDのリストを作ってやる
						List<int> awake_unit_id_list = new List<int>();
						awake_unit_id_list.Add(hm.mixBasePrevMemberInfo.unitId);

						List<int> materials = new List<int>();
						for (int i = 0; i < 5; i++)
						{
							if (hm.selectedUnits.Count > i)
							{
								materials.Add(hm.selectedUnits[i].unitId);
								awake_unit_id_list.Add(hm.selectedUnits[i].unitId);
							}
							else
							{
								materials.Add(-1);
								awake_unit_id_list.Add(-1);
							}
						}
						awake_unit_id_list.Add(hm.mixBasePrevMemberInfo.unitId);

						CYSAREX.Singleton<SceneTraining>.Instance.SetIcon(awake_unit_id_list);
						CYSAREX.Singleton<SceneTraining>.Instance.FadeIn(() =>
						{
							ChangePhase(Phase.StrMix1FadeIn);
							// The base id is passed as both source and result. When play ends, the
							// sound fades over 0.5, the scene fades out and the white-out phase
							// begins.
							CYSAREX.Singleton<SceneTraining>.Instance.TrainingPlay(hm.mixBasePrevMemberInfo.unitId, materials.ToArray(), hm.mixBasePrevMemberInfo.unitId, succeededIndex, isEvolution: false, callback: () =>
							{
								GlobalObject.instance.StopSE(0.5f, "Training");
								CYSAREX.Singleton<SceneTraining>.Instance.FadeOut(() =>
								{
									GlobalObject.instance.VolumeReset("Training");
									CYSAREX.Singleton<SceneTraining>.Instance.EffectActiveFalse();
									ChangePhase(Phase.StrMix1WhiteOut);
								});
							});
						});
					}
					break;

				// Nothing to do here; the TrainingPlay callback moves the phase on. Phases with no
				// case also do nothing.
				case Phase.StrMix1FadeIn:
					break;

				case Phase.StrMix1WhiteOut:
					// Fades in on frame 45 of the white-out, and frame 60 of the white-in moves to
					// the result page.
					if (phaseFrame == 45)
					{
						CYSAREX.Singleton<SceneTraining>.Instance.FadeIn(() =>
						{
							ChangePhase(Phase.StrMix1WhiteIn);
						});
					}
					break;

				case Phase.StrMix1WhiteIn:
					if (phaseFrame == 60)
						hm.TransitTo(TransitMode.ResultStrMix);
					break;

				// Same pattern as the enhancement start, using the Awakening scene.
				case Phase.EvoMix1Start:
					if (phaseFrame == 1)
					{
						if (!CYSAREX.Singleton<SceneAwakening>.IsExist())
							Application.LoadLevelAdditive("Awakening");
					}
					if (phaseFrame == 4)
					{
						CYSAREX.Singleton<SceneAwakening>.Instance.FadeOut(() =>
						{
							ChangePhase(Phase.EvoMix1FadeOut);
                            hm.UIEnable = false;
						});
					}
					break;

				case Phase.EvoMix1FadeOut:
					if (phaseFrame == 1)
					{
						CYSAREX.Singleton<SceneAwakening>.Instance.AssetBundleLoad(() =>
						{
							CYSAREX.Singleton<SceneAwakening>.Instance.SettingAssetData(() =>
							{
								CYSAREX.Singleton<SceneAwakening>.Instance.EffectActiveTrue(hm.evoType);
								// ベースキャラと、素材になるユニットIDのリストを作ってやる
								List<int> awake_unit_id_list = new List<int>();
								awake_unit_id_list.Add(hm.mixBasePrevMemberInfo.unitId);

								for (int i = 0; i < 5; i++)
								{
									if (i < hm.selectedUnits.Count)
									{
										awake_unit_id_list.Add(hm.selectedUnits[i].unitId);
									}
									else
									{
										awake_unit_id_list.Add(-1);
									}
								}

								//	進化後キャラを一番最後に持たせる
								int awaking_unit_id = -1;
								Unit mainUnit = go.GetUnit(hm.mixBasePrevMemberInfo.unitId);
								switch (hm.evoType)
								{
									case JobType.Ultimate:
										awaking_unit_id = mainUnit.evo2Id;
										break;
									case JobType.Degeneracy:
										awaking_unit_id = mainUnit.degId;
										break;
									default:
										awaking_unit_id = mainUnit.evoId;
										break;
								}
								awake_unit_id_list.Add(awaking_unit_id);

								CYSAREX.Singleton<SceneAwakening>.Instance.SetIcon(awake_unit_id_list);
								ChangePhase(Phase.EvoMix1LoadEnd);
							}, AssetLoadType.All);
						}, AssetLoadType.All);
					}
					break;

				case Phase.EvoMix1LoadEnd:
					if (phaseFrame == 1)
					{
						CYSAREX.Singleton<SceneAwakening>.Instance.FadeIn(() =>
						{
							ChangePhase(Phase.EvoMix1FadeIn);
						});
					}
					break;

				case Phase.EvoMix1FadeIn:
					if (phaseFrame == 1)
					{
						int base_id = hm.mixBasePrevMemberInfo.unitId;
						Unit mainUnit = go.GetUnit(base_id);
						List<int> material_id_list = new List<int>();

						for (int i = 0; i < 5; i++)
						{
							if (i < hm.selectedUnits.Count)
							{
								material_id_list.Add(hm.selectedUnits[i].unitId);
							}
							else
							{
								material_id_list.Add(-1);
							}
						}

						int awaking_unit_id = -1;
						switch (hm.evoType)
						{
							case JobType.Ultimate:
								awaking_unit_id = mainUnit.evo2Id;
								break;
							case JobType.Degeneracy:
								awaking_unit_id = mainUnit.degId;
								break;
							default:
								awaking_unit_id = mainUnit.evoId;
								break;
						}
						// Uses the same result-unit rule as the icon list, passing five material
						// slots padded with -1.
						CYSAREX.Singleton<SceneAwakening>.Instance.AwakeningPlay(base_id, material_id_list.ToArray(), awaking_unit_id, hm.evoType, () =>
						{
							GlobalObject.instance.StopSE(0.5f, "Awakening");
							CYSAREX.Singleton<SceneAwakening>.Instance.FadeOut(() =>
							{
								GlobalObject.instance.VolumeReset("Awakening");
								CYSAREX.Singleton<SceneAwakening>.Instance.EffectActiveFalse();
								ChangePhase(Phase.EvoMix1WhiteOut);
							});
						});
					}
					break;

				case Phase.EvoMix1WhiteOut:
					if (phaseFrame == 1)
					{
						CYSAREX.Singleton<SceneAwakening>.Instance.FadeIn(() =>
						{
							ChangePhase(Phase.EvoMix1WhiteIn);
						});
					}
					break;

				case Phase.EvoMix1WhiteIn:
					if (phaseFrame == 1)
					{
						// The result page gets its member before the transit. The scene unload and
						// asset cleanup run in the unload callback, while the transit happens
						// immediately.
						hm.pageResultEvoMix.SetMember(hm.editMixBaseMemberInfo);
						CYSAREX.Singleton<SceneAwakening>.Instance.Unload(() =>
						{
							GameObject.Destroy(CYSAREX.Singleton<SceneAwakening>.Instance.gameObject);
							Resources.UnloadUnusedAssets();
						}, false);
						hm.TransitTo(TransitMode.ResultEvoMix);
					}
					break;
			}
		}
		
#endregion
	}

	// 配下クラス
	private class PageResultStrMix : Home.PageBase
	{
		#region Var
		#endregion

		#region Func
		public PageResultStrMix(HomeManager hm, Transform root) : base(hm, root) {}
		
		/// <summary>
		/// 指定した演出中かどうかを返す
		/// </summary>
		/// <param name="transitMode"></param>
		/// <returns></returns>
		public override bool isOnTransitMode(TransitMode transitMode)
		{
			return (transitMode == TransitMode.ResultStrMix);
		}

		/// <summary>
		/// 情報テロップの文字列を取得
		/// </summary>
		/// <returns></returns>
		public override string GetMessage()
		{
			return string.Empty;
		}
#endregion
		
		#region System
		
		public override void Start()
		{
			base.Start();


			// PageEnd is handed over as the callback for when the result display ends.
			CYSAREX.Singleton<SceneTraining>.Instance.ResultStart(hm.mixBasePrevMemberInfo, PageEnd);
		}

		public override void Update()
		{
			base.Update();
		}

		/// <summary>
		/// Turns the UI back on, unloads and destroys the Training scene with all character
		/// textures, then empties selectedUnits before returning to the enhancement edit screen.
		/// </summary>
		public void PageEnd()
		{
            hm.UIEnable = true;
			CYSAREX.Singleton<SceneTraining>.Instance.Unload(() =>
			{
				GameObject.Destroy(CYSAREX.Singleton<SceneTraining>.Instance.gameObject);
				go.UnloadCharaTextureAll();
				Resources.UnloadUnusedAssets();
			}, false);
			hm.selectedUnits.Clear();
			hm.TransitTo(TransitMode.EditStrMix);
		}

		public void PressOk()
		{
		}
#endregion
	}
}
