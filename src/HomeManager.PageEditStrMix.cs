/*
 * Drives the strengthen-mix edit page and part of the evolution-mix edit page through per-frame
 * steps stored in an action field that Update runs until a step clears it or hands off to the
 * next. On the strengthen side, materials chosen in hm.selectedUnits are shown under the base unit
 * stored in hm.editMixBaseMemberInfo, and the cost, exp, boost rows and a bonus or warning label
 * are computed. SettingState then sets hm.isMixChecker, which decides whether the OK button fires.
 * On the evolution side, Start picks hm.evoType and builds one page object per evolution kind.
 * Later steps create icons and labels one per frame before filling in recipe, cost and preview
 * data from the page matching hm.evoType.
 */
using UnityEngine;
using CYSAREX;
using System.Collections.Generic;
using static AppNet;

public partial class HomeManager : Singleton<HomeManager>
{
    private partial class PageEditStrMix : Home.PageBase
    {
        // SeName : one_touch_decide
        //          one_touch_mistake

        private GameObject CreateEffectTextPatternNormal(Unit uInfo, Skill sInfo)
        {
            // Stays null when there is nothing to say, so the method can return null and the
            // caller then shows no bonus label at all.
            GameObject obj = null;
            string effectText = string.Empty;
            MemberInfo baseInfo = hm.editMixBaseMemberInfo;
            // Level, skill level and ability slots are all at their maximum, and so is the limited
            // aura. IsMaxLimitedPoint also returns true for units without an aura, so those units
            // reach this branch on the first three checks alone.
            if (baseInfo.level == uInfo.maxLevel && baseInfo.skillLevel == sInfo.maxLevel && baseInfo.abilityLevel >= uInfo.abilityCount
                && IsMaxLimitedPoint(baseInfo, uInfo))
            {
                obj = this.CreateTextObject();
                effectText = go.homeStringList.GetString(HomeStrMixEnum.Label_ErrorLevelAndSkillLevelMax);
                // The red-to-pink tween marks the label as an error; the skill, ability and param
                // patterns reuse the same colour pair for their hard errors.
                obj.GetComponentInChildren<TweenColor>().from = Color.red;
                obj.GetComponentInChildren<TweenColor>().to = new Color(1.0f, 0.16f, 0.73f, 1.0f);
            }
            else
            {
                bool hasEffectText = false;

                // For a double character, attribute names come from the main unit and from its
                // pair, skipping any slot whose attr is None.
                if (uInfo.IsDoubleCharacterMain)
                {
                    // Holds at most two entries, one from the main unit and one from the pair;
                    // count is both the number filled and the next free index.
                    string[] attrStrArray = new string[2];
                    int count = 0;
                    if (uInfo.attr != (int)Unit.attrEnum.None)
                    {
                        attrStrArray[count] = go.playerParamInfo.GetAttrNameJP(uInfo.attr);
                        count++;
                    }

                    // If no pair unit is found, only the main unit's attribute can be counted.
                    Unit pair = go.GetPairUnit(uInfo.pairUnitId);
                    if (pair != null
                        && pair.attr != (int)Unit.attrEnum.None)
                    {
                        attrStrArray[count] = go.playerParamInfo.GetAttrNameJP(pair.attr);
                        count++;
                    }
                    // With count 0 no text is set and hasEffectText stays false. For example, main
                    // Fire plus pair None gives count 1 and the one-attribute format.
                    if (count == 1)
                    {
                        effectText = string.Format(go.homeStringList.GetString(HomeStrMixEnum.Label_bonusText_DoubleChara_1), attrStrArray[0]);
                        hasEffectText = true;
                    }
                    else if (count == 2)
                    {
                        // Names that match, such as both units having the same attribute, fall
                        // back to the one-attribute text so that the name is not shown twice.
                        if(attrStrArray[0] == attrStrArray[1])
                        {
                            effectText = string.Format(go.homeStringList.GetString(HomeStrMixEnum.Label_bonusText_DoubleChara_1), attrStrArray[0]);
                        }
                        else
                        {
                            effectText = string.Format(go.homeStringList.GetString(HomeStrMixEnum.Label_bonusText_DoubleChara_2), attrStrArray[0], attrStrArray[1]);
                        }
                        hasEffectText = true;
                    }
                }
                else if (uInfo.attr != (int)Unit.attrEnum.None)
                {
                    // A single character with any attribute gets the plain bonus text, which has
                    // no format arguments.
                    effectText = go.homeStringList.GetString(HomeStrMixEnum.Label_bonusText);
                    hasEffectText = true;
                }

                // The label is created only when bonus text exists; the checks below create it on
                // demand if they need it.
                if (hasEffectText)
                {
                    obj = this.CreateTextObject();
                }

                // 進化素材が複数限界突破強化で選択されていないかチェック.
                if (uInfo.IsEvo2Material)
                {
                    // Counts how many times each unitId appears among the selected materials. For
                    // example, ids [7, 7, 9] give {7:2, 9:1}, so id 7 triggers the error.
                    Dictionary<int, int> dic = new Dictionary<int, int>();
                    foreach (MemberInfo _info in hm.selectedUnits)
                    {
                        int _id = _info.unitId;
                        if (!dic.ContainsKey(_id))
                        {
                            dic.Add(_id, 0);
                        }
                        dic[_id] = dic[_id] + 1;
                    }

                    bool isError = false;
                    foreach (KeyValuePair<int, int> item in dic)
                    {
                        if (item.Value >= 2)
                        {
                            isError = true;
                            break;
                        }
                    }

                    // The duplicate-material error replaces any attribute bonus text instead of
                    // appending to it.
                    if (isError == true)
                    {
                        if (obj == null)
                        {
                            obj = this.CreateTextObject();
                        }
                        effectText = go.homeStringList.GetString(HomeStrMixEnum.Label_EvoMaterialIsMuching);
                    }
                }
                // The limited-aura notice is appended to whatever text is already present, so it
                // can sit next to a bonus or an error.
                if (this.IsHaveLimitedAura(baseInfo))
                {
                    if (obj == null)
                    {
                        obj = this.CreateTextObject();
                    }
                    // The space is inserted only between two messages; without this check a lone
                    // notice would start with a space.
                    if (effectText != string.Empty)
                    {
                        effectText += " ";
                    }
                    effectText += go.homeStringList.GetString(HomeStrMixEnum.Label_BaseUnitHaveLimitedAura);
                }
            }
            // The text is applied only to an object created above; a null obj is returned
            // unchanged.
            if (obj != null)
            {
                obj.GetComponentInChildren<UILabel>().text = effectText;
            }
            return obj;
        }

        /// <summary>
        /// The skill pattern always returns a label. The order is: already at max gives the error,
        /// overshooting gives the over-up warning, and otherwise the bonus text is shown.
        /// </summary>
        private GameObject CreateEffectTextPatternSkill(Unit uInfo, Skill sInfo)
        {
            GameObject obj = this.CreateTextObject();

            string effectText = string.Empty;
            // Only an exact match with maxLevel counts as already maxed here.
            if (hm.editMixBaseMemberInfo.skillLevel == sInfo.maxLevel)
            {
                effectText = go.homeStringList.GetString(HomeStrMixEnum.Label_ErrorSkillLevelMax);
                obj.GetComponentInChildren<TweenColor>().from = Color.red;
                obj.GetComponentInChildren<TweenColor>().to = new Color(1.0f, 0.16f, 0.73f, 1.0f);
            }
            else if (hm.editMixBaseMemberInfo.skillLevel + hm.selectedUnits.Count > sInfo.maxLevel)
            {
                // Each selected material is counted as one skill level. For example, level 3 with
                // max 5 and three materials gives 6 > 5, so the warning is shown.
                effectText = go.homeStringList.GetString(HomeStrMixEnum.Label_ErrorOverSkillUp);
            }
            else
            {
                effectText = go.homeStringList.GetString(HomeStrMixEnum.Label_SkillBonusText);
            }
            obj.GetComponentInChildren<UILabel>().text = effectText;

            return obj;
        }

        /// <summary>
        /// The ability pattern always returns a label; the slot check is tested before the rarity
        /// check.
        /// </summary>
        private GameObject CreateEffectTextPatternAbility(Unit uInfo, Skill sInfo)
        {
            GameObject obj = this.CreateTextObject();

            string effectText = string.Empty;
            if (hm.editMixBaseMemberInfo.abilityLevel == uInfo.abilityCount)
            {
                effectText = go.homeStringList.GetString(HomeStrMixEnum.Label_ErrorAbilityMax);
                obj.GetComponentInChildren<TweenColor>().from = Color.red;
                obj.GetComponentInChildren<TweenColor>().to = new Color(1.0f, 0.16f, 0.73f, 1.0f);
            }
            else
            {
                // Same arithmetic as the skill case, applied to ability slots. For example,
                // abilityLevel 1 with abilityCount 3 and three materials gives 4 > 3.
                bool checker = hm.editMixBaseMemberInfo.abilityLevel + hm.selectedUnits.Count > uInfo.abilityCount;
                bool isRareNone = false;

                // Rarity is compared against the base unit's master data; the first material with
                // a lower rare value ends the scan.
                Unit baseInfo = go.GetUnit(hm.editMixBaseMemberInfo.unitId);
                foreach (MemberInfo _info in hm.selectedUnits)
                {
                    Unit _unit = go.GetUnit(_info.unitId);
                    if (_unit.rare < baseInfo.rare)
                    {
                        isRareNone = true;
                        break;
                    }
                }

                // When the slot overflow and the low rarity both apply, only the overflow message
                // is shown.
                if (checker)
                {
                    effectText = go.homeStringList.GetString(HomeStrMixEnum.Label_ErrorOverAbilityUp);
                }
                else if (isRareNone)
                {
                    effectText = go.homeStringList.GetString(HomeStrMixEnum.Label_NonValidRare);
                }
                else  
                {
                    effectText = go.homeStringList.GetString(HomeStrMixEnum.Label_AbilityBonusText);
                }
            }
            obj.GetComponentInChildren<UILabel>().text = effectText;

            return obj;
        }
        /// <summary>
        /// The param pattern always returns a label. When IsParamBoostLimited returns false for the
        /// base's current boost, the red boost-max error is shown; otherwise the overflow warning
        /// comes next, and the bonus text is the last fallback.
        /// </summary>
        private GameObject CreateEffectTextPatternParam(Unit uInfo, Skill sInfo)
        {
            GameObject obj = this.CreateTextObject();

            string effectText = string.Empty;
            if (!uInfo.IsParamBoostLimited(hm.editMixBaseMemberInfo.boost))
            {
                effectText = go.homeStringList.GetString(HomeStrMixEnum.Label_ErrorBoostMax);
                obj.GetComponentInChildren<TweenColor>().from = Color.red;
                obj.GetComponentInChildren<TweenColor>().to = new Color(1.0f, 0.16f, 0.73f, 1.0f);
            }
            else if (hm.IsBoostParamOverflow(hm.editMixBaseMemberInfo))
            {
                effectText = go.homeStringList.GetString(HomeStrMixEnum.Label_WarningBoostUpAndOver);
            }
            else
            {
                effectText = go.homeStringList.GetString(HomeStrMixEnum.Label_BoostBonusText);
            }
            obj.GetComponentInChildren<UILabel>().text = effectText;

            return obj;
        }

        /// <summary>
        /// Creates the bonus label from the strMixData.bonusText prefab under unitsRoot, placed at
        /// bonusTextPos minus centerPos, which is the same offset scheme the material icons use.
        /// </summary>
        private GameObject CreateTextObject()
        {
            GameObject obj = ConversionNGUITools.AddChild(hm.strMixData.unitsRoot.gameObject, hm.strMixData.bonusText);
            obj.transform.localPosition = this.bonusTextPos - this.centerPos;
            return obj;
        }

        /// <summary>
        /// Destroys the current bonus label, if any, then always rebuilds it through
        /// CreateEffectText. UnloadUnusedAssets lets Unity release assets that only the destroyed
        /// object referenced.
        /// </summary>
        public void CleanEffectText()
        {
            if (this.bonusTextObject != null)
            {
                Object.Destroy(this.bonusTextObject);
                this.bonusTextObject = null;
                Resources.UnloadUnusedAssets();
            }
            this.CreateEffectText();
        }

        /// <summary>
        /// Builds five material slots. When unitsSetPositions has an entry for a slot, that
        /// position is used; otherwise slots fall back to a row 100 units apart centred on index 2,
        /// so i=0 sits at -200 and i=4 at +200.
        /// </summary>
        private void CreateMaterialIcons()
        {
            units = new MixMaterialIcon[5];

            for (int i = 0; i < units.Length; i++)
            {
                Vector3 appendPos;
                if (this.unitsSetPositions != null && i < this.unitsSetPositions.Count)
                {
                    // On the Nen Ten variant every configured position is shifted by
                    // m_adjustPositionForTen.
                    appendPos = hm.pageViewUnit.isNenTenMix ? this.m_adjustPositionForTen : Vector3.zero;
                    units[i] = hm.InstantiateObject<MixMaterialIcon>(
                        hm.strMixData.mixMaterialIcon,
                        hm.strMixData.unitsRoot,
                        this.unitsSetPositions[i] + appendPos - this.centerPos);
                }
                else
                {
                    units[i] = hm.InstantiateObject<MixMaterialIcon>(
                        hm.strMixData.mixMaterialIcon,
                        hm.strMixData.unitsRoot,
                        new Vector3((i - 2) * 100, 0, 0));
                }

                // The prefab's existing UIButtonMessage handles press, and a second one added here
                // handles click. Both route to methods on the HomeManager object.
                UIButtonMessage message1 = units[i].GetComponent<UIButtonMessage>();
                message1.target = hm.gameObject;
                message1.functionName = "OnPressMixMaterial";
                message1.trigger = UIButtonMessage.Trigger.OnPress;
                UIButtonMessage message2 = units[i].gameObject.AddComponent<UIButtonMessage>();
                message2.target = hm.gameObject;
                message2.functionName = "OnClickMixMaterial";
                message2.trigger = UIButtonMessage.Trigger.OnClick;
            }

            // SettingState fills the freshly created icons on the next Update.
            this.m_update = this.SettingState;
        }


        /// <summary>
        /// Recomputes everything shown for the current base and selection, then sets
        /// hm.isMixChecker and the OK button. It clears m_update at the end, so it runs once each
        /// time it is scheduled.
        /// </summary>
        public void SettingState()
        {
            go.UnloadCharaTextureAll();

            // 詳細
            hm.unitDetailMemberInfo = hm.editMixBaseMemberInfo;

            MemberInfo hmEditBaseMemberInfo = hm.editMixBaseMemberInfo;
            // A clone is edited when the pair is shown, so the unitId swap below never touches
            // hm.editMixBaseMemberInfo.
            MemberInfo hmUnitDetailMemberInfo = hmEditBaseMemberInfo.Clone();

            // 奥義は押されてて.
            Unit unit = go.GetUnit(hmEditBaseMemberInfo.unitId);
            // ChangeDoubleCharacter toggles selectedDoubleCharacterIndex between 0 and 1. A
            // non-zero value shows the pair unit, but only if the base has a pairUnitId.
            if (selectedDoubleCharacterIndex != 0 &&
                    unit.pairUnitId > 0)
            {
                hmUnitDetailMemberInfo.unitId = unit.pairUnitId;
                hmUnitDetailMemberInfo.selfPairId = unit.pairUnitId;
                hm.strMixData.baseUnitDetail.SetMember(hmUnitDetailMemberInfo, -1);

                this.baseUnit.SetCharaType(true, unit.pairUnitId);

                var unit2 = go.GetPairUnit(unit.pairUnitId);
                hm.strMixData.baseUnitDetail.UpdateUnitName(unit2.GetName());
            }
            else
            {
                hm.strMixData.baseUnitDetail.SetMember(hmEditBaseMemberInfo, -1);
                this.baseUnit.SetCharaType(false, hmEditBaseMemberInfo.unitId);
                hm.strMixData.baseUnitDetail.UpdateUnitName(unit.GetName());
            }
            this.baseUnit.level = -1;

            this.baseUnit.SetFavorite(go.playerInfo.isFavoriteUnit(hmEditBaseMemberInfo.no));

            int addExp;
            int money;
            // Evo2 materials are priced and valued through the crystal formula; all other units
            // use the normal mix formula.
            if (unit.IsEvo2Material)
            {
                hm.pageViewUnit.CreateCrystalMixInfo(unit, out addExp, out money);
            }
            else
            {
                hm.pageViewUnit.CreateMixInfo(unit, out addExp, out money);
            }

            int createLP = 0;
            hm.pageViewUnit.CreateLPInfo(unit, out createLP);
            hm.strMixData.baseUnitDetail.SetTotalLp(createLP);


            hm.strMixData.totalExpParamText.value = addExp;
            // This is the same money comparison that later sets NOT_MONEY, so the red cost text
            // and the disabled button agree.
            hm.strMixData.needRingParamText.color = go.playerInfo.money < money ? Color.red : Color.black;
            hm.strMixData.needRingParamText.text = money.ToString("#,0");
            hm.strMixData.needJennyForBoostText.text = money.ToString("#,0");

            // Indexed by boost index. GetAllBoostParam adds each param-up material's values into
            // it through ref.
            int[] boostValueArray = new int[10];   // 0-gray,1-red... (Unit.EnumRank)

            bool isHaveLimitedAura = this.IsHaveLimitedAura(hmEditBaseMemberInfo);
            
            // ベース下の素材.
            for (int i = 0; i < units.Length; i++)
            {
                // The label is cleared on every pass so a slot that lost its material does not
                // keep the old "+n" text.
                units[i].boostLabel.text = string.Empty;

                // Slots at or beyond selectedUnits.Count are reset to empty icons.
                if (i < hm.selectedUnits.Count)
                {
                    MemberInfo materialInfo = hm.selectedUnits[i];
                    Unit materialUnit = go.GetUnit(materialInfo.unitId);
                    if (this.selectedDoubleCharacterIndex == 1
                        && materialUnit.pairUnitId > 0)
                    {
                        this.units[i].SetCharaType(true, materialUnit.pairUnitId);
                    }
                    else
                    {
                        this.units[i].SetCharaType(false, materialInfo.unitId);
                    }

                    // The ability mark depends on CheckAbilityMaterial, which uses the base's
                    // evoAbilityTree list of ids.
                    this.units[i].EnableAbility(this.CheckAbilityMaterial(hm.editMixBaseInfo.evoAbilityTree, unit, go.GetUnit(materialInfo.unitId)));

                    if (isHaveLimitedAura)
                    {
                        // When the base has a limited aura, only materials with the same unitId as
                        // the base are marked.
                        this.units[i].EnableLimitedAura(hmEditBaseMemberInfo.unitId == materialInfo.unitId);
                    }
                    else
                    {
                        this.units[i].EnableLimitedAura(false);
                    }

                    // Param-up materials show their own boost on the icon and also add to the
                    // base's boost totals.
                    if (materialUnit.IsParamUpMaterial)
                    {
                        // 質.
                        units[i].boostLabel.text = "+" + hm.GetSingleBoostParam(materialInfo);
                        hm.GetAllBoostParam(materialInfo, ref boostValueArray);
                    }
                }
                else
                {
                    this.units[i].ClearCharaType();
                    this.units[i].ClearStatLabel();
                    this.units[i].EnableAbility(false);
                    this.units[i].EnableLimitedAura(false);
                }
                this.units[i].level = -1;
                this.units[i].IconEnable = true;
            }

            // Counts the boost rows filled; at most five are shown.
            int count = 0;
            // Walks ranks in order, maps each one to a boost index, skips zero totals and fills
            // rows from 0 up. For example, if only two boost indices have values, rows 0 and 1 get
            // them in rank order and rows 2 to 9 are hidden.
            for (int i = 0; i < 10; i++)
            {
                // ブースト適用下から表現していく.
                int boostIndex = hm.ConvertEnumRankToBoost(i);

                if (boostValueArray[boostIndex] <= 0)
                {
                    continue;
                }

                hm.strMixData.baseUnitDetail.SetParameterBoostValue(
                        count,
                        boostIndex,
                        boostValueArray[boostIndex],
                        hmEditBaseMemberInfo);
                count++;

                if (count >= 5)
                {
                    break;
                }
            }

            // Hides every row the loop above did not fill, from count through 9.
            for (int i = count; i < 10; i++)
            {
                hm.strMixData.baseUnitDetail.SetParameterBoostActive(i, false);
            }

            //----- ----- ----- ----- -----

            // 合成する.
            hm.isMixChecker = HomeManager.MixCheck.OK;

            // These checks overwrite each other in order: NO_MATERIAL beats NOT_MONEY, and
            // STATES_MAX beats both. For example, no materials with too little money gives
            // NO_MATERIAL.
            if (go.playerInfo.money < money)
            {
                hm.isMixChecker = HomeManager.MixCheck.NOT_MONEY;
            }

            if (hm.selectedUnits.Count == 0)
            {
                hm.isMixChecker = HomeManager.MixCheck.NO_MATERIAL;
            }

            Unit baseInfo = go.GetUnit(hm.editMixBaseMemberInfo.unitId);
            Skill baseSkillInfo = go.GetSkill(baseInfo.skillId);
            int baseLevel = hm.editMixBaseMemberInfo.level;
            int baseSkillLevel = hm.editMixBaseMemberInfo.skillLevel;
            int baseAbilityLevel = hm.editMixBaseMemberInfo.abilityLevel;
            // Param power-up is exempt from the all-maxed check, because that check only looks at
            // level, skill, ability and aura.
            if (hm.powerUpType != PowerUpType.Param
                && baseLevel == baseInfo.maxLevel
                && baseSkillLevel == baseSkillInfo.maxLevel
                && baseAbilityLevel >= baseInfo.abilityCount
                && this.IsMaxLimitedPoint(hm.editMixBaseMemberInfo, baseInfo))
            {
                hm.isMixChecker = HomeManager.MixCheck.STATES_MAX;
            }

            // Type-specific checks run only while the result is still OK, so a general failure
            // above is never replaced.
            if (hm.powerUpType != PowerUpType.Null && hm.isMixChecker == HomeManager.MixCheck.OK)
            {
                switch (hm.powerUpType)
                {
                    case PowerUpType.Skill:
                        // Same arithmetic as CreateEffectTextPatternSkill, so the warning text and
                        // the disabled button agree.
                        if (hm.editMixBaseMemberInfo.skillLevel + hm.selectedUnits.Count > baseSkillInfo.maxLevel)
                        {
                            hm.isMixChecker = HomeManager.MixCheck.OVER_POWERUP;
                        }
                        break;
                    case PowerUpType.Ability:
                        // アビリティスロットが埋まっているかチェック.
                        if (hm.editMixBaseMemberInfo.abilityLevel + hm.selectedUnits.Count > baseInfo.abilityCount)
                        {
                            // The break leaves the switch, so the rarity check is skipped once
                            // slots overflow.
                            hm.isMixChecker = HomeManager.MixCheck.OVER_POWERUP;
                            break;
                        }
                        // 素材の稀少度チェック.
                        if (hm.isMixChecker == HomeManager.MixCheck.OK)
                        {
                            // 合成ベースのレアリティ未満の素材が選択されてる場合は、合成不可.
                            bool isRareNone = false;
                            // Same rarity rule as CreateEffectTextPatternAbility: any material
                            // with a lower rare value than the base blocks the mix.
                            foreach (MemberInfo _info in hm.selectedUnits)
                            {
                                Unit _unit = go.GetUnit(_info.unitId);
                                if (_unit.rare < baseInfo.rare)
                                {
                                    isRareNone = true;
                                    break;
                                }
                            }

                            if (isRareNone)
                            {
                                hm.isMixChecker = HomeManager.MixCheck.NON_VALID_RARE;
                            }
                        }
                        break;
                    case PowerUpType.Param:
                        bool isProhibitMaterialUnit = hm.IsPresentUnnecessaryMaterial(hm.editMixBaseMemberInfo, units);
                        // This overwrites the result with OK or MAX_PARAM_BOOST. It can only run
                        // when the result was already OK.
                        hm.isMixChecker = isProhibitMaterialUnit ? MixCheck.MAX_PARAM_BOOST : MixCheck.OK;
                        break;
                }
            }

            //----- ----- ----- ----- -----

            UIButtonMessage okButtonMessage = hm.strMixData.okButtonSprite.transform.parent.GetComponent<UIButtonMessage>();
            // Any result other than OK points the button at "None", plays the cancel sound and
            // greys it out; OK restores okButtonColor.
            okButtonMessage.functionName = hm.isMixChecker != HomeManager.MixCheck.OK ? "None" : "OnPressEditStrMixOk";
            okButtonMessage.seName = hm.isMixChecker != HomeManager.MixCheck.OK ? SeName.button_cancel : SeName.button_ok;
            hm.strMixData.okButtonSprite.color = hm.isMixChecker != HomeManager.MixCheck.OK ? Color.gray : okButtonColor;

            // The window receives the base, a snapshot array of the materials and a callback that
            // returns each unit's exp, using the same crystal-or-normal split as above.
            hm.strMixData.apwManager.SetAnotherParameter(hm.editMixBaseMemberInfo, hm.selectedUnits.ToArray(), delegate(Unit _info)
            {
                int _addExp;
                int _money;
                if (_info.IsEvo2Material)
                {
                    hm.pageViewUnit.CreateCrystalMixInfo(_info, out _addExp, out _money);
                }
                else
                {
                    hm.pageViewUnit.CreateMixInfo(_info, out _addExp, out _money);
                }

                return _addExp;
            });

            // Cleared so SettingState does not repeat every frame; other code must set m_update
            // again to refresh.
            m_update = null;
        }


        /// <summary>
        /// Returns false when the base has no ability slots. A double-character base matches on
        /// doubleEvoTreeId; any other base matches when the material's id is in materialIdList.
        /// </summary>
        private bool CheckAbilityMaterial(List<int> materialIdList, Unit _baseUnit, Unit _materialUnit)
        {
            if (_baseUnit.abilityCount == 0) { return false; }

            if (_baseUnit.IsDoubleCharacterMain)
            {
                return _baseUnit.doubleEvoTreeId == _materialUnit.doubleEvoTreeId;
            }
            else
            {
                return materialIdList.Contains(_materialUnit.id);
            }
        }

        /// <summary>
        /// リミテッド補正を持ってるか
        /// </summary>
        private bool IsHaveLimitedAura(MemberInfo baseUnitInfo)
        {
            // Reads the flag from the base unit's master data, looked up by unitId.
            return go.GetUnit(baseUnitInfo.unitId).IsLimitedAuraEnabled;
        }

        /// <summary>
        /// リミテッド補正が最大レベルか
        /// </summary>
        private bool IsMaxLimitedPoint(MemberInfo baseUnitInfo, Unit baseUnit)
        {
            // Units without an aura count as maxed, so the all-maxed checks never wait on an aura
            // they do not have.
            if (!this.IsHaveLimitedAura(baseUnitInfo))
            {
                return true;
            }

            int level;
            int point;

            // The battle aura id is used when it is positive; otherwise the arena id is used.
            int currentId = baseUnit.limitedAuraIdBattle <= 0 ? baseUnit.limitedAuraIdArena : baseUnit.limitedAuraIdBattle;

            // Converts the stored lpt value into the current aura level and leftover point.
            go.GetCurrentLimitedAura(currentId, baseUnitInfo.lpt, out level, out point);

            int maxLevel = go.GetLimitedAuraMaxLevel(currentId);

            // Only an exact match with the max level counts as maxed.
            return maxLevel == level;
        }

        // 以下ステートマシン.
        public override void Update()
        {
            // Runs the base update, then the pending step, then reacts to the page being switched
            // on or off.
            base.Update();

            if (this.m_update != null)
            {
                this.m_update();
            }

            if (isOnChanged)
            {
                // off.
                if (!isOn)
                {
                    // When the page turns off, icons are destroyed only after the detail panel's
                    // tween-out finishes, so they stay visible while sliding away.
                    hm.strMixUnitDetailRoot.GetComponent<Tween>().callWhenTweenOut = () => { DestroyIcons(); };
                }
                else
                {
                    Unit baseInfo = go.GetUnit(hm.editMixBaseMemberInfo.unitId);

                    // Units that cannot battle are treated as Nen; the graph switcher is optional
                    // and is only initialised when present.
                    bool isNen = !baseInfo.CanBattle;
                    var graphParamSw = hm.strMixUnitDetailRoot.GetComponent<ParameterGraphQuickSwitcher>();
                    if (graphParamSw != null) { graphParamSw.Init(isNen); }

                    hm.strMixData.baseUnitDetail.SetDisplayType(hm.pageViewUnit.isNenTenMix);
                }
            }

            // 詳細、on-offでスライドさせる.
            hm.strMixUnitDetailRoot.GetComponent<Tween>().isOn = isOn;
            // The panel stays active while its tween is alive, so it hides only after the
            // slide-out completes.
            Home.PageBase.SetActive(hm.strMixUnitDetailRoot.gameObject, hm.strMixUnitDetailRoot.GetComponent<Tween>().isAlive);
        }

        /// <summary>
        /// Names the places a back action can lead; ResetBackState is called before leaving.
        /// </summary>
        public enum BackState
        {
            Return,
            SelectBase,
            SelectMaterial
        }

        /// <summary>
        /// Returns to the unit list that matches the current mix type. The Nen variants are tested
        /// in the order Ren, Hatsu, Ten, and StrMix is the fallback.
        /// </summary>
        public void OnBack()
        {
            ResetBackState();

            if (hm.pageViewUnit.isNenRenMix)
            {
                hm.TransitToViewUnit(HomeManager.PageViewUnit.Type.NenRenMix);
            }
            else if (hm.pageViewUnit.isNenHatsuMix)
            {
                hm.TransitToViewUnit(HomeManager.PageViewUnit.Type.NenHatsuMix);
            }
            else if (hm.pageViewUnit.isNenTenMix)
            {
                hm.TransitToViewUnit(HomeManager.PageViewUnit.Type.NenTenMix);
            }
            else
            {
                hm.TransitToViewUnit(HomeManager.PageViewUnit.Type.StrMix);
            }
        }

        /// <summary>
        /// Destroys every child of unitsRoot, iterating from the last index down, then drops the
        /// references so the next build starts empty.
        /// </summary>
        private void DestroyIcons()
        {
            Transform units = hm.strMixData.unitsRoot;

            // 子を破棄する
            for (int i = units.childCount - 1; i >= 0; i--)
            {
                GameObject.Destroy(units.GetChild(i).gameObject);
            }

            // 変数、初期化
            baseUnit = null;
            // this. is needed because the local Transform named units hides the field.
            this.units = null;
            bonusTextObject = null;
        }

        /// <summary>
        /// Finds the pressed icon's slot by reference, records its index and arms the long-press
        /// callback. An icon that is not in units does nothing.
        /// </summary>
        public void PressUnit(MUnit unit)
        {
            for (int i = 0; i < units.Length; i++)
            {
                if (units[i] == unit)
                {
                    hm.editMixSelectedIndex = i;
                    hm.isLongPressStart = true;
                    hm.longPressCallBack = hm.OnLongPressSelectEditStrMixUnit;
                    break;
                }
            }
        }

        public void ClickUnit(MUnit unit)
        {
            // Every click, whichever slot it came from, sends the same add message to HomeManager.
            hm.gameObject.SendMessage("OnPressEditStrMixAdd");
        }

        public void ChangeDoubleCharacter()
        {
            // Toggles 0 to 1 and 1 to 0; SettingState reads the result to choose between the main
            // unit and its pair.
            selectedDoubleCharacterIndex = 1 - selectedDoubleCharacterIndex;
        }
    }

    /// <summary>
    /// Serializable so these evolution-page references can be assigned on HomeManager in the Unity
    /// Inspector.
    /// </summary>
    [System.Serializable]
    public class EvoMixData
    {
        public UnitEvoDetail baseUnitDetail;
        public UnitEvoDetail evoUnitDetail;
        public EvoRecipeWindowManager erwManager;
        public UISprite okButtonSprite;
        /// <summary>
        /// Prefab cloned by CreateLabels for the label under each recipe icon.
        /// </summary>
        public GameObject habeLabelPrefab;
        public EvoCheck evoChecker;
        public StateWindowSwitcher mixWindowSwitcher;
        public GameObject evoChangeButton;
        public GameObject evoMixCharacter;
        public GameObject evoMixIcon;
        public GameObject arrowRoot;
    }

    private partial class PageEditEvoMix : Home.PageBase
    {
        private const string EVO_FONT_SPR_NAME = "kyokugenFont_1";
        private const string ULT_EVO_FONT_SPR_NAME = "KakuseiFont_2";
        private const string EVO_BG_SPR_NAME = "button1_red";
        private const string ULT_EVO_BG_SPR_NAME = "button1";
        private const string EVO_OK_SPR_NAME = "button1";
        private const string ULT_EVO_OK_SPR_NAME = "button1_red";

        /// <summary>
        /// Recipe from the page that matches hm.evoType, reloaded in SettingState.
        /// </summary>
        private int[] recipe;
        /// <summary>
        /// Progress counter for CreateIcons and CreateLabels, which build one object per frame;
        /// reset to 0 before each phase.
        /// </summary>
        private int createIndex;

        private MixIcon[] units;
        private UILabel[] haveLabels;
        private Color okButtonColor;
        private Tween tDetail;
        private Tween tDetail2;
        private Tween recipeTween;
        private Tween okButtonTween;
        private Tween cbTween;
        private Tween baseDetailButtonTween;
        private Color EVO_BTN_COLOR = Color.white;
        private Color ULT_EVO_BTN_COLOR = Color.white;
        private bool isDestroy;
        private bool isDetail;
        public bool isWarning;
        /// <summary>
        /// Sized five to match the five recipe icons and labels.
        /// </summary>
        private int[] recipeCounts = new int[5];
        private MemberInfo[] recipeMembers = new MemberInfo[5];
        /// <summary>
        /// SettingState indexes this list with (int)hm.evoType, so the order of the adds in Start
        /// has to line up with those JobType values.
        /// </summary>
        private List<EvoMixPageBase> pages = new List<EvoMixPageBase>();
        /// <summary>
        /// Current step of the page's state machine. GetSettingState, CreateIcons, CreateLabels and
        /// SettingState each replace it with the next step.
        /// </summary>
        private System.Action m_update;
        private System.Action m_changeUpdate;
        private GameObject changeButton;
        private bool isChangeButtonActive;
        private bool isEvoMulti;//例えばリン専用の素材と、その素材の進化(リン専用)が両方合成素材で選択できる場合のフラグ

        public PageEditEvoMix(HomeManager hm, Transform root)
            : base(hm, root)
        {
            // Captures the OK button's colour as it is at construction time.
            this.okButtonColor = hm.evoMixData.okButtonSprite.color;
            this.isDestroy = false;
            this.isDetail = false;
            this.isWarning = false;
        }

        public override bool isOnTransitMode(TransitMode transitMode)
        {
            return transitMode == TransitMode.EditEvoMix;
        }

        /// <summary>
        /// Chooses the telop for ultimate or degeneracy evolution; every other evoType gets the
        /// normal evolution message.
        /// </summary>
        public override string GetMessage()
        {
            switch (hm.evoType)
            {
                case JobType.Ultimate:
                    return hm.go.homeStringList.GetString(HomeEvoMixEnum.Telop_UltEvoMix);
                case JobType.Degeneracy:
                    return hm.go.homeStringList.GetString(HomeEvoMixEnum.Telop_DegEvoMix);
                default:
                    return hm.go.homeStringList.GetString(HomeEvoMixEnum.Telop_EvoMix);
            }
        }

        /// <summary>
        /// Clearing both flags makes the next Start derive evoType again from the unit list type.
        /// </summary>
        public void ResetPage()
        {
            // 進化合成ページで素材を進化には出来ないため、詳細をもどす.
            this.isDetail = false;
            this.isWarning = false;
        }

        public override void Start()
        {
            base.Start();
            // When returning from the detail or warning view, the previous evoType is kept instead
            // of being derived again.
            if (!this.isDetail && !this.isWarning)
            {
                switch (hm.pageViewUnit.type)
                {
                    case HomeManager.PageViewUnit.Type.EvoMix:
                        hm.evoType = JobType.Normal;
                        break;

                    case HomeManager.PageViewUnit.Type.EvoLimitedMix:
                        hm.evoType = JobType.Ultimate;
                        break;

                    case HomeManager.PageViewUnit.Type.DegMix:
                        hm.evoType = JobType.Degeneracy;
                        break;

                    default:
                        hm.evoType = JobType.Normal;
                        break;
                }
            }
            // The pages are rebuilt on every Start around the current base member.
            pages.Clear();
            pages.Add(new EvoMixPageNormal(hm.editMixBaseMemberInfo));
            pages.Add(new EvoMixPageUltimate(hm.editMixBaseMemberInfo));
            pages.Add(new EvoMixPageDegeneracy(hm.editMixBaseMemberInfo));

            isEvoMulti = false;
            // isEvoMulti becomes true on the second page reporting IsEvoEnabled. For example,
            // Normal and Ultimate both enabled stops the loop at Ultimate with the flag set.
            bool isAlreadyHit = false;//trueになったらもう一度trueになったらisEvoMultiを更新する

            foreach (var page in pages)
            {
                if (page.IsEvoEnabled())
                {
                    if (!isAlreadyHit)
                    {
                        isAlreadyHit = true;
                    }
                    else if(isAlreadyHit)
                    {
                        isEvoMulti = true;
                        break;
                    }
                }
            }

            // Both flags are cleared after use, so only this one Start keeps the previous evoType.
            this.isDetail = false;
            this.isWarning = false;

            this.m_update = this.GetSettingState;
        }

        /// <summary>
        /// True while the page's own tween or either detail tween is running; a missing detail
        /// tween counts as inactive.
        /// </summary>
        private bool IsActivePage()
        {
            bool a = (tDetail != null) ? tDetail.IsActive : false;
            bool b = (tDetail2 != null) ? tDetail2.IsActive : false;

            return this.isTweenActive() || a || b;
        }

        /// <summary>
        /// Caches the tweens, sets their starting on/off states, configures the change button and
        /// recipe window for hm.evoType, then starts icon creation.
        /// </summary>
        private void GetSettingState()
        {
            tDetail = hm.evoMixData.baseUnitDetail.GetComponent<Tween>();
            tDetail2 = hm.evoMixData.evoUnitDetail.GetComponent<Tween>();
            recipeTween = hm.evoMixData.erwManager.GetComponent<Tween>();
            okButtonTween = hm.evoMixData.okButtonSprite.transform.parent.GetComponent<Tween>();
            changeButton = hm.evoMixData.evoChangeButton;
            cbTween = changeButton.GetComponent<Tween>();
            baseDetailButtonTween = hm.evoMixData.baseUnitDetail.m_detailButton.GetComponent<Tween>();

            tDetail2.SetOn(false);
            recipeTween.SetOn(false);
            okButtonTween.SetOn(false);
            cbTween.SetOn(false);
            baseDetailButtonTween.SetOn(true);

            ResetChangeButton(hm.evoType);
            hm.evoMixData.erwManager.SetType(hm.evoType);

            this.units = new MixIcon[5];
            this.createIndex = 0;
            this.m_update = this.CreateIcons;
        }


        /// <summary>
        /// Creates at most one icon per call, skipping slots below createIndex. With createIndex 2,
        /// slots 0 and 1 are skipped, slot 2 is built and createIndex becomes 3. Once all five
        /// exist, the step moves to CreateLabels.
        /// </summary>
        private void CreateIcons()
        {
            for (int i = 0; i < this.units.Length; i++)
            {
                if (this.createIndex > i)
                {
                    continue;
                }
                // Slots are 115 apart centred on index 2, from -230 to +230.
                Vector3 pos = new Vector3((i - 2) * 115, 0, 0);
                units[i] = hm.InstantiateObject<MixIcon>(
                    hm.evoMixData.evoMixIcon,
                    hm.evoMixData.erwManager.Root,
                    pos);
                // As on the strengthen page, the prefab's message handles press and an added one
                // handles click, both targeting HomeManager.
                UIButtonMessage message1 = units[i].GetComponent<UIButtonMessage>();
                message1.target = hm.gameObject;
                message1.functionName = "OnPressMixMaterial";
                UIButtonMessage message2 = units[i].gameObject.AddComponent<UIButtonMessage>();
                message2.target = hm.gameObject;
                message2.functionName = "OnClickMixMaterial";

                this.createIndex++;
                return;
            }

            this.haveLabels = new UILabel[5];
            this.createIndex = 0;
            this.m_update = this.CreateLabels;
        }

        private void CreateLabels()
        {
            for (int i = 0; i < this.haveLabels.Length; i++)
            {
                if (this.createIndex > i)
                {
                    continue;
                }

                Vector3 pos = new Vector3((i - 2) * 115, 0, 0);
                // Each label sits 62 units below its icon's x position, with z set to -5.
                haveLabels[i] = hm.evoMixData.habeLabelPrefab.Instantiate<UILabel>(
                    hm.evoMixData.erwManager.Root,
                    pos + new Vector3(0, -62, -5));
                this.createIndex++;
                return;
            }

            // After five labels, the data fill runs on the next frame.
            this.m_update = this.SettingState;
        }

        /// <summary>
        /// Fills the page from the page object for hm.evoType: recipe, icons, cost, recipe check
        /// and the evolved preview, then schedules OpenPage.
        /// </summary>
        private void SettingState()
        {
            hm.evoMixData.baseUnitDetail.UnloadCharaTexture();
            hm.evoMixData.evoUnitDetail.UnloadCharaTexture();
            go.UnloadCharaTextureAll();

            // (int)hm.evoType selects the page by its position in the list built in Start.
            this.recipe = this.pages[(int)hm.evoType].GetRecipe();

            // ベースキャラ.
            hm.unitDetailMemberInfo = hm.editMixBaseMemberInfo;

            MemberInfo hmEditBaseMemberInfo = hm.editMixBaseMemberInfo;

            // ベース(左側)の素材(右側)をセットする.
            this.SettingIcons(this.pages[(int)hm.evoType]);
            // ジェニーをセットする.
            this.SettingJenny(this.pages[(int)hm.evoType]);
            // レシピのセットする.
            this.CheckRecipe(this.pages[(int)hm.evoType]);

            // 進化ボタンの後のキャラセットする.
            MemberInfo evoBaseMemberInfo = this.pages[(int)hm.evoType].GetEvoMemverInfo();
            // The preview is told the materials are enough only when the page's check returns
            // exactly OK.
            bool isEnoughMaterial = (this.pages[(int)hm.evoType].GetEvoEnoughMaterial() == HomeManager.EvoCheck.OK);

            // The job type is set before DetailSet and UpdateDetail.
            EvoDetail.Instance.SetJobType(hm.evoType);
            EvoDetail.Instance.DetailSet(hmEditBaseMemberInfo, evoBaseMemberInfo, isEnoughMaterial);
            EvoDetail.Instance.UpdateDetail();

            m_update = OpenPage;
        }
    }
}
