// Stand-in for the scene and prefab data the engine would deserialize: fills the serialized fields a scene would have set,
// and copies serialized fields (with references into the copied tree remapped) for Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
	internal static class SceneData
	{
		// Levels at or past FillLimit create no more objects (the deck editor's unit cards hold their panels and tweens four
		// levels under Home); DataOnly fills strings, lists and plain classes only.
		internal const int FillLimit = 4, DataOnly = 100, ClassLimit = 7;
		// Blank elements of a serialized array or list of objects: as many as the code reads by constant index (the
		// treasure deck window's twelve waiting members, the login bonus's ten days).
		internal const int ArrayCount = 12;
		[ThreadStatic] internal static int ambientLevel;
		[ThreadStatic] static int classDepth;
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		static readonly HashSet<string> StandIns = new HashSet<string> { "UnityEngine", "NGUI", "Plugins" };

		// The inner parts the game's code reads of a prefab by position or by name, as the prefab file would hold them, in
		// this one place: the prefab ("Owner.field" for a prefab a field holds, the field's declaring type and name; the
		// file name for a .prefab of the resources or an asset bundle) -> its parts, each "path:Component,Component" (an
		// empty path is the prefab's root object). A prefab carries exactly these parts, blank objects with the listed
		// components, and nothing more.
		internal static readonly Dictionary<string, string[]> PrefabParts = new Dictionary<string, string[]>
		{
			// CategoryButtonBase.SetButton: the button's message and its sprites, [1] the icon and [2] the text.
			{ "HomeManager.categoryButtonPrefab", new[] { ":UIButtonMessage", "base:UISprite", "icon:UISprite", "font:UISprite" } },
			// EffectFade.Play: the fade target's child tweens named "FadeIn" and "FadeOut" (each part is named after its tween).
			{ "EffectFade.m_fadeTarget", new[] { "FadeIn:iTweenEvent", "FadeOut:iTweenEvent" } },
			// PageEditEvoMix.ResetChangeButton: the evolution page's change button's sprites by name.
			{ "EvoMixData.evoChangeButton", new[] { "Back Ground:UISprite", "Font Sprite:UISprite" } },
			// BossCutIn.Start: the boss's picture and the name plate "plate_red" the name is placed against.
			{ "Manager.bossCutinPrefab", new[] { "texture:UITexture", "plate_red:UISlicedSprite" } },
			// PageHunterReport.OnChange: the report's header carries its own tween, which plays with the page's.
			{ "DataPageHunterReport.hxrHeader", new[] { ":Tween" } },
		};

		// Where the code reads a list by its length, the scene's list holds that many ("Owner.field" -> count).
		internal static readonly Dictionary<string, int> ElementCounts = new Dictionary<string, int>
		{
			// InheritManager.getInputCode: the transfer code's four fields of four letters.
			{ "InheritManager.InputFields", 4 },
			// StoryEventCharacterPlayer.CreateUnit: a story's characters are made as it plays; the scene holds none.
			{ "StoryEventCharacterPlayer.units", 0 },
			// BootManager.PageLogo.Run: each logo page holds four seconds; the scene shows one.
			{ "PageLogo.logoList", 1 },
			// EditDeckWindow.UpdateAll: one card for each of the deck's five members.
			{ "EditDeckWindow.units", 5 },
			// SceneTraining/SceneAwakening.SetIcon and SetCharactor: the base, five materials and the result.
			{ "EffectCharacterManagerBase.m_setList", 7 },
			// EffectAssetLoader.AssetLoad: the effect scenes' loader lists the bundles of the effects' art, which is missing.
			{ "EffectAssetLoader.m_loadList", 0 },
			// HomeManagerHunterMission.PageHunterMissionTop: the page lists the category buttons it builds; the scene holds none.
			{ "PageHunterMissionTopData.categoryButtonList", 0 },
		};

		// Where the code looks up a scene's entry by a name it holds, the scene's field holds entries of those names, in
		// their plainest form ("Owner.field" -> its value in JSON, by serialized field names).
		internal static readonly Dictionary<string, string> SceneValues = new Dictionary<string, string>
		{
			// PartialEffect.SetPlayData: the effect flows SceneTraining ("Normal") and SceneAwakening play by name; a
			// flow of no effects, as the effects' art is missing.
			{ "PartialEffect.m_effectFlowDataList", "[{\"m_flowName\": \"Normal\"}, {\"m_flowName\": \"Ultimate\"}, {\"m_flowName\": \"Degeneracy\"}]" },
			// TreasureDropReward.OnUpdate: the pick-up page's reward list finds the icon prefab of its category among its own.
			{ "TreasureDropReward.m_iconPrefabList", "[{\"m_iconRewardType\": \"Character\"}, {\"m_iconRewardType\": \"AuraBook\"}, {\"m_iconRewardType\": \"Other\"}]" },
			// GachaEffectManager.SetFlow: the draw effect's flows by the id the draw answer gives (0), a rare or event draw
			// taking 2 for 0; a flow of no steps, as the effects' art is missing.
			{ "GachaEffectManager.m_lilleFlowData", "[{\"m_flowID\": 0}, {\"m_flowID\": 2}]" },
		};

		// The settings of a stand-in's component (or its object's scale) that the game's code reads as the scene set them ("Owner.field" -> field, value).
		internal static readonly Dictionary<string, (string field, object value)> Settings = new Dictionary<string, (string field, object value)>
		{
			// HomeManager.GetSearchId: the friend search takes an id of the input's full length, the nine digits of PlayerInfo.ToUserId.
			{ "DataPageFriendSearchId.searchIdInput", ("maxChars", 9) },
			// HMWorldMapUIManager.WorldMapSize: the quest page lays its world map's grid out over the map picture's size, which
			// an NGUI 2.x widget holds as its scale; the picture spans the screen's width.
			{ "HMWorldMapUIManager.m_WorldMapTexture", ("localScale", new Vector3(640f, 640f, 1f)) },
			// HpBar.Start and Init: the bar's texture widget draws with its material, whose texture (the bar sheet) is blank.
			{ "HpBar.hpBarTexture", ("mMat", new Material { mainTexture = new Texture2D { name = "hpBarTexture" } }) },
		};

		// A tween whose end the prefab sends to the tween's owner ("Owner.field" -> the message): the tween names the
		// owner's object as its event receiver and the message as its call when finished.
		internal static readonly Dictionary<string, string> TweenEnds = new Dictionary<string, string>
		{
			// PageMissionReward: a reward card's flash ends in RewardSprite.OnFinished, which the page waits for.
			{ "RewardSprite.flashTween", "OnFinished" },
		};

		// Where two fields of one owner name the same scene object, the second holds the first's component of its kind
		// ("Owner.field" -> the other field).
		internal static readonly Dictionary<string, string> SameObjects = new Dictionary<string, string>
		{
			// PageMissionReward: the rank-up and first-clear gem windows are turned on through their roots' tweens, and the
			// page waits for those tweens to go out (after their OK taps).
			{ "MissionObjects.rewardRankupTween", "rootMissionRankup" },
			{ "MissionObjects.rewardJewelTween", "rootMissionRewardJewel" },
		};

		// A scene object that sits under another object of the scene's component being filled, not under its owner
		// ("Owner.field" -> the component's field naming that object).
		internal static readonly Dictionary<string, string> Parents = new Dictionary<string, string>
		{
			// PageHunterReport: the header lies under the page's root, whose tweens the page plays.
			{ "DataPageHunterReport.hxrHeader", "hunterReportRoot" },
		};

		// The scene objects saved switched off, which the code switches on when it shows them ("Owner.field").
		internal static readonly HashSet<string> SwitchedOff = new HashSet<string>
		{
			// SubDeckDialog.Initialize and SetOn: the battle's change-team dialog is switched on only when the battle offers
			// a change (it shows the dialog to build its icons and hides it again); its unit info pages through the unit it
			// was opened with.
			"Manager.subDeckDialog",
			// TreasureBoxEffect.ChangeActionIdling: a treasure box's collider is turned on once the box stands idle (a collider
			// saved off is disabled).
			"TreasureBoxEffect.treasureCollider",
			// HunterMissionCategoryButtonBase.Disable: the hunter mission top parks the categories it does not offer under its
			// cache root, out of sight.
			"PageHunterMissionTopData.buttonCacheRoot",
		};

		// A field holding a prefab that its name does not call one ("Owner.field"): the code only clones it, and the clones it
		// never switches on, so the scene holds no such object of its own.
		internal static readonly HashSet<string> Prefabs = new HashSet<string>
		{
			// HomeManagerHunterMission.PageHunterMissionSelect.CreateMissionButton: a mission's button on the list.
			"PageHunterMissionSelectData.missionButton",
		};

		// The fields naming a component of their owner's own object, which the prefab's root carries ("Owner.field").
		internal static readonly HashSet<string> OwnComponents = new HashSet<string>
		{
			// TransitDialog.SetOn turns its tween on, and HomeManager.PageGenericDialog.Back turns the dialog's own Tween off
			// and waits for it to go out: one tween, on the dialog's root.
			"TransitDialog.m_Tween",
		};

		// A label the scene's input field shows the user's typing in: its object also carries that UIInput, whose label it is
		// ("Owner.field").
		internal static readonly HashSet<string> InputLabels = new HashSet<string>
		{
			// PageShopConfirmAge.OnPressInputAgeCheck: the gem shop's age input, whose birthday the page reads from its label.
			"DataPageShopConfirmAge.shopInputAgeLabel",
		};

		// The fields of the stand-ins' own components that the game's code reads as the scene set them ("Type.field").
		internal static readonly HashSet<string> StandInSceneFields = new HashSet<string>
		{
			// MailWindow.Reset and the other text windows show or hide their panel's scroll bar.
			"UIDraggablePanel.verticalScrollBar",
			// HMWorldMapIcon.SetNumber, HMStageButton.SetStatus and the quest page's other markers size a sprite from its atlas's
			// entry: a scene's sprite has its atlas.
			"UISprite.mAtlas",
		};

		// The game's inputs as the scene wires them ("Owner.field" -> message): the input carries the game's relay
		// SearchUserId, which passes the input's submit on to the owner's object as that message with the input.
		internal static readonly Dictionary<string, string> InputRelays = new Dictionary<string, string>
		{
			// HomeManager.OnChangeInputSearchId: the friend search's id, read from its input.
			{ "DataPageFriendSearchId.searchIdInput", "OnChangeInputSearchId" },
		};

		// Gives a blank prefab the parts the table lists for it.
		internal static void AddParts(GameObject prefab, string key)
		{
			if (!PrefabParts.TryGetValue(key, out string[] parts)) return;
			foreach (string part in parts)
			{
				int colon = part.IndexOf(':');
				string path = colon < 0 ? part : part.Substring(0, colon);
				Transform at = prefab.transform;
				if (path.Length > 0)
					foreach (string step in path.Split('/'))
					{
						Transform next = at.Find(step);
						if (next == null)
						{
							next = new GameObject(step, prefab.isAsset) { sceneBlank = true }.transform;
							next.SetParent(at, false);
						}
						at = next;
					}
				if (colon < 0) continue;
				foreach (string typeName in part.Substring(colon + 1).Split(','))
				{
					Type t = Resources.FindType(typeName.Trim());
					if (t == null) Debug.LogError("Prefab part " + key + " " + part + ": no component " + typeName);
					else if (at.go.components.Find(c => t.IsInstanceOfType(c)) == null) at.go.AddComponent(t);
				}
			}
		}

		static FieldInfo[] SerializedFields(Type type)
		{
			lock (fieldCache)
			{
				if (fieldCache.TryGetValue(type, out FieldInfo[] found)) return found;
				var list = new List<FieldInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0 || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))) continue;
						if (IsSerializable(f.FieldType)) list.Add(f);
					}
				}
				return fieldCache[type] = list.ToArray();
			}
		}

		// The fields the game's own code stores into and the component types it instantiates from prefabs (Instantiate<T>),
		// found by reading its methods' IL once.
		static HashSet<FieldInfo> codeSet;
		static readonly HashSet<Type> codeMade = new HashSet<Type>();
		static readonly Dictionary<(Type, FieldInfo), Type> codeCast = new Dictionary<(Type, FieldInfo), Type>();
		static readonly Dictionary<short, OpCode> opCodes = new Dictionary<short, OpCode>();

		// A field of one of the game's components that the code itself stores an instantiated component of its kind in (a
		// character's target, which holds one of the attackers or defenders the battle makes from their prefabs).
		static bool SetByCode(FieldInfo f)
		{
			lock (fieldCache)
			{
				if (codeSet == null)
				{
					codeSet = new HashSet<FieldInfo>();
					foreach (FieldInfo o in typeof(OpCodes).GetFields(BindingFlags.Public | BindingFlags.Static))
						if (o.GetValue(null) is OpCode op) opCodes[op.Value] = op;
					foreach (Type t in f.DeclaringType.Assembly.GetTypes())
						foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
							ReadStores(m);
				}
				return codeSet.Contains(f) && codeMade.Any(f.FieldType.IsAssignableFrom);
			}
		}

		// The kind the owner's own code casts a field of an abstract kind to (a graph the unit detail's controller takes as
		// its ParameterGraph), as the owner's scene holds that kind.
		static Type CastKind(Type owner, FieldInfo f)
		{
			SetByCode(f);
			lock (fieldCache)
				for (Type t = owner; t != null; t = t.BaseType)
					if (codeCast.TryGetValue((t, f), out Type kind) && !kind.IsAbstract && f.FieldType.IsAssignableFrom(kind)) return kind;
			return null;
		}

		static void ReadStores(MethodBase m)
		{
			byte[] il;
			try { il = m.GetMethodBody()?.GetILAsByteArray(); }
			catch (Exception) { return; }
			if (il == null) return;
			FieldInfo loaded = null;
			for (int i = 0; i < il.Length;)
			{
				short value = il[i] == 0xFE ? (short)(0xFE00 | il[i + 1]) : il[i];
				if (!opCodes.TryGetValue(value, out OpCode op)) return;
				i += op.Size;
				FieldInfo was = loaded;
				loaded = null;
				try
				{
					if (op == OpCodes.Stfld) codeSet.Add(m.Module.ResolveField(BitConverter.ToInt32(il, i)));
					else if (op == OpCodes.Ldfld) loaded = m.Module.ResolveField(BitConverter.ToInt32(il, i));
					else if ((op == OpCodes.Isinst || op == OpCodes.Castclass) && was != null)
						codeCast[(m.DeclaringType, was)] = m.Module.ResolveType(BitConverter.ToInt32(il, i));
					else if ((op == OpCodes.Call || op == OpCodes.Callvirt) && m.Module.ResolveMethod(BitConverter.ToInt32(il, i)) is MethodInfo called
						&& called.IsGenericMethod && called.Name == "Instantiate")
						codeMade.Add(called.GetGenericArguments()[0]);
				}
				catch (Exception) { }
				switch (op.OperandType)
				{
					case OperandType.InlineNone: break;
					case OperandType.ShortInlineBrTarget: case OperandType.ShortInlineI: case OperandType.ShortInlineVar: i += 1; break;
					case OperandType.InlineVar: i += 2; break;
					case OperandType.InlineI8: case OperandType.InlineR: i += 8; break;
					case OperandType.InlineSwitch: i += 4 + 4 * BitConverter.ToInt32(il, i); break;
					default: i += 4; break;
				}
			}
		}

		static bool IsSerializable(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsPlainClass(t);
		}

		static bool IsPlainClass(Type t)
		{
			return (t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsPrimitive && !t.IsEnum && !t.IsGenericType && !t.IsAbstract && !t.IsPointer
				&& !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t)
				&& t != typeof(string) && !(t.Namespace ?? "").StartsWith("System");
		}

		static object New(Type t)
		{
			try { return Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
		}

		// ---- fill ----

		// The object whose fields are being filled, for the data classes inline in it.
		[ThreadStatic] static Object filling;

		internal static void Fill(object target, GameObject owner, int level)
		{
			Object saved = filling;
			if (target is Object o) filling = o;
			try { FillFields(target, owner, level); }
			finally { filling = saved; }
		}

		static void FillFields(object target, GameObject owner, int level)
		{
			foreach (FieldInfo f in SerializedFields(target.GetType()))
			{
				// The stand-ins' own components (NGUI, plug-ins) keep the defaults their code gives them, but for the fields listed.
				string key = f.DeclaringType.Name + "." + f.Name;
				if (StandIns.Contains(f.DeclaringType.Assembly.GetName().Name) && !StandInSceneFields.Contains(key)) continue;
				Type t = f.FieldType;
				object v = f.GetValue(target);
				if (t.IsValueType)
				{
					if (IsPlainClass(t) && level % DataOnly < ClassLimit)
					{
						Fill(v, owner, level + 1);
						f.SetValue(target, v);
					}
					continue;
				}
				if (SceneValues.TryGetValue(key, out string json))
					using (JsonDocument doc = JsonDocument.Parse(json))
					{
						v = ReadJson(t, doc.RootElement, v);
						// A list of prefabs holds blank ones, each with the values its entry gives and its parts filled as a
						// prefab file's own (from the top, not under the scene object that names it).
						if (v is IList listed && typeof(Component).IsAssignableFrom(t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0]))
						{
							v = Elements(t, v, f.Name, key, owner, level, Named(target));
							for (int i = 0; i < listed.Count; i++)
								if (((IList)v)[i] is Component made)
								{
									FromJson(made, doc.RootElement[i]);
									Fill(made, made.gameObject, 0);
								}
						}
					}
				else if (t.IsArray || t.IsGenericType) v = Elements(t, v, f.Name, key, owner, level, Named(target));
				// A field naming the object another field names holds its component.
				else if (v == null && SameObjects.TryGetValue(key, out string other) && target.GetType().GetField(other)?.GetValue(target) is Component named)
					v = named.GetComponent(t) ?? named.gameObject.AddComponent(t);
				else if (v == null && owner != null && OwnComponents.Contains(key))
					v = owner.GetComponent(t) ?? owner.AddComponent(t);
				// One of the game's components the code itself puts in the field is left to the code, as a scene leaves it.
				else if (v == null && !(typeof(MonoBehaviour).IsAssignableFrom(t) && !StandIns.Contains(t.Assembly.GetName().Name) && SetByCode(f)))
				{
					GameObject under = Parents.TryGetValue(key, out string parent) && filling?.GetType().GetField(parent)?.GetValue(filling) is Component p ? p.gameObject : owner;
					v = Parts(Make(t.IsAbstract ? CastKind(target.GetType(), f) ?? t : t, f.Name, Prefabs.Contains(key) ? null : under, level), key);
					if (v != null && TweenEnds.TryGetValue(key, out string end))
					{
						v.GetType().GetField("eventReceiver").SetValue(v, owner);
						v.GetType().GetField("callWhenFinished").SetValue(v, end);
					}
					if (v is Component input && InputRelays.TryGetValue(key, out string message))
					{
						Component relay = input.gameObject.AddComponent(Resources.FindType("SearchUserId"));
						foreach (var (field, value) in new (string, object)[] { ("m_Input", input), ("m_EventTarget", owner), ("m_FuncName", message) })
							relay.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(relay, value);
					}
				}
				// A data class the code already made (a field initializer) is still filled from the scene, as Unity does.
				else if (IsPlainClass(t) && level % DataOnly < ClassLimit) Fill(v, owner, level + 1);
				if (v != null) f.SetValue(target, v);
			}
		}

		// A serialized array or list of objects or plain classes holds ArrayCount blank elements, as a scene's would; one an initializer
		// sized keeps its length and gets its empty slots filled. Past the depth limits it stays as it is.
		// A list of an abstract kind first holds the objects of that kind the owner's own fields name, as a scene's list of
		// all its effects holds the ones it also names one by one.
		static object Elements(Type t, object v, string name, string key, GameObject owner, int level, List<Object> named)
		{
			Type elem = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
			if (!typeof(Object).IsAssignableFrom(elem) && (elem.IsValueType || !IsPlainClass(elem))) return v ?? Make(t, name, owner, level);
			var items = (IList)v;
			if (items == null || items.Count == 0)
			{
				int count = ElementCounts.TryGetValue(key, out int n) ? n : ArrayCount;
				items = t.IsArray ? Array.CreateInstance(elem, count) : (IList)Activator.CreateInstance(t);
				if (!t.IsArray) for (int i = 0; i < count; i++) items.Add(null);
				if (elem.IsAbstract)
				{
					List<Object> own = named.FindAll(o => elem.IsInstanceOfType(o));
					for (int i = 0; i < own.Count && i < items.Count; i++) items[i] = own[i];
				}
			}
			Transform panel = null;
			for (int i = 0; i < items.Count; i++)
			{
				if (!Object.IsNull(items[i] as Object)) continue;
				object made = Parts(Make(elem, name, owner, level, ref panel), key);
				if (made == null) return v ?? Make(t, name, owner, level);
				items[i] = made;
			}
			return items;
		}

		// The objects the owner's fields name; for a data class inline in an object, also those the object's own fields name
		// (a scene's flow lists name the effects their manager holds).
		static List<Object> Named(object target)
		{
			var named = new List<Object>();
			foreach (FieldInfo f in SerializedFields(target.GetType()))
				if (f.GetValue(target) is Object o && !Object.IsNull(o)) named.Add(o);
			if (!(target is Object) && filling != null && !Object.IsNull(filling)) named.AddRange(Named(filling));
			return named;
		}

		// A prefab or scene object made for a field gets the parts the table lists for that field.
		static object Parts(object made, string key)
		{
			GameObject go = made as GameObject ?? (made as Component)?.gameObject;
			if (go != null && (go.transform.parentT == null || made is GameObject || Parents.ContainsKey(key))) AddParts(go, key);
			if (go != null && SwitchedOff.Contains(key))
				if (made is Collider collider) collider.enabled = false;
				else go.SetActive(false);
			if (made is Component label && InputLabels.Contains(key))
			{
				Component input = go.AddComponent(Resources.FindType("UIInput"));
				input.GetType().GetField("label").SetValue(input, label);
			}
			if (made != null && Settings.TryGetValue(key, out var set))
				if (set.field == "localScale") go.transform.localScale = (Vector3)set.value;
				else made.GetType().GetField(set.field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(made, set.value);
			return made;
		}

		static object Make(Type t, string name, GameObject owner, int level)
		{
			Transform panel = null;
			return Make(t, name, owner, level, ref panel);
		}

		// An object made for a field sits in a blank panel of its own under the field's owner (the elements of one array
		// share theirs), as a scene's objects sit in their panels, so what the code asks of its parent is answered too.
		static object Make(Type t, string name, GameObject owner, int level, ref Transform panel)
		{
			if (t == typeof(string)) return "";
			if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
			if (t.IsGenericType) return Activator.CreateInstance(t);
			// A plain class is data inline in its owner: its objects are made at the owner's depth; ClassLimit stops nesting.
			if (IsPlainClass(t))
			{
				if (classDepth >= ClassLimit) return null;
				object o = New(t);
				classDepth++;
				try { Fill(o, owner, level); }
				finally { classDepth--; }
				return o;
			}
			// A field of an abstract component holds the one concrete kind of it its namespace has, as the scene's would.
			if (t.IsAbstract && typeof(Component).IsAssignableFrom(t))
			{
				Type[] kinds = Array.FindAll(t.Assembly.GetTypes(), k => !k.IsAbstract && t.IsAssignableFrom(k) && k.Namespace == t.Namespace);
				if (kinds.Length == 1) t = kinds[0];
			}
			if (t.IsAbstract) return null;
			// Past the limit only what fills nothing further is made: a bare object or a stand-in's own component.
			bool leaf = t == typeof(GameObject) || (typeof(Component).IsAssignableFrom(t) && StandIns.Contains(t.Assembly.GetName().Name));
			if (level >= FillLimit && (level >= DataOnly || !leaf)) return null;
			bool detached = owner == null || name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0 || name.IndexOf("template", StringComparison.OrdinalIgnoreCase) >= 0;
			// A field of one of the game's own components that the object or a parent already carries refers to it,
			// as a scene's back-reference to its manager does.
			if (!detached && typeof(MonoBehaviour).IsAssignableFrom(t) && !StandIns.Contains(t.Assembly.GetName().Name))
				for (Transform p = owner.transform; p != null; p = p.parentT)
					if (p.go.components.Find(c => t.IsInstanceOfType(c) && !c.destroyed) is Component found) return found;
			if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
			{
				var go = new GameObject(name, detached || owner.isAsset) { sceneBlank = true };
				if (!detached)
				{
					if (panel == null)
					{
						panel = new GameObject(name, owner.isAsset) { sceneBlank = true, layer = owner.layer }.transform;
						panel.SetParent(owner.transform, false);
					}
					go.layer = owner.layer;
					go.transform.SetParent(panel, false);
				}
				if (t == typeof(GameObject)) return go;
				if (t == typeof(Transform)) return go.transform;
				int saved = ambientLevel;
				ambientLevel = level + 1;
				try { return go.AddComponent(t); }
				finally { ambientLevel = saved; }
			}
			return Placeholder(t, name, level + 1);
		}

		// A blank asset of type t (texture, material, clip, font, data object...), named after the field or file.
		internal static Object Placeholder(Type t, string name, int level)
		{
			if (t.IsAbstract || typeof(Component).IsAssignableFrom(t) || t == typeof(GameObject)) return null;
			Object asset;
			try { asset = (Object)Activator.CreateInstance(t, true); }
			catch (Exception) { return null; }
			if (asset is ScriptableObject) Fill(asset, null, level);
			asset.name = name;
			return asset;
		}

		// ---- data objects from JSON: serialized fields by name ----

		internal static void FromJson(object target, JsonElement json)
		{
			if (json.ValueKind != JsonValueKind.Object) return;
			foreach (FieldInfo f in SerializedFields(target.GetType()))
				if (json.TryGetProperty(f.Name, out JsonElement v)) f.SetValue(target, ReadJson(f.FieldType, v, f.GetValue(target)));
		}

		static object ReadJson(Type t, JsonElement v, object existing)
		{
			if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? existing : null;
			if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			if (t == typeof(bool)) return v.ValueKind == JsonValueKind.True || (v.ValueKind == JsonValueKind.Number && v.GetDouble() != 0);
			if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString(), true) : Enum.ToObject(t, v.GetInt64());
			if (t.IsPrimitive) return Convert.ChangeType(v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText(), t, CultureInfo.InvariantCulture);
			if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
			{
				if (v.ValueKind != JsonValueKind.Array) return existing;
				Type elem = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				var items = new List<object>();
				foreach (JsonElement item in v.EnumerateArray()) items.Add(ReadJson(elem, item, null));
				if (t.IsArray)
				{
					Array a = Array.CreateInstance(elem, items.Count);
					for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
					return a;
				}
				var list = (IList)Activator.CreateInstance(t);
				foreach (object item in items) list.Add(item);
				return list;
			}
			if (!IsPlainClass(t)) return existing;
			object o = existing ?? New(t);
			FromJson(o, v);
			return o;
		}

		// ---- Instantiate ----

		internal static Object Instantiate(Object original)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) return original.CloneAsset();
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var clone = new GameObject(source.name + "(Clone)", false);
			clone.activeFlag = false;
			CopyTree(source, clone, map);
			foreach (KeyValuePair<object, object> pair in map)
			{
				if (pair.Key is MonoBehaviour from) CopyFields(from, pair.Value, map, 0);
				else if (pair.Key is Component c && !(c is Transform)) CopyEngineFields(c, pair.Value, map);
				if (pair.Key is Behaviour b) ((Behaviour)pair.Value).enabledFlag = b.enabledFlag;
			}
			Transform st = source.transform, ct = clone.transform;
			ct.localPosition = st.position;
			ct.localRotation = st.rotation;
			ct.localScale = st.localScale;
			clone.SetActive(source.activeFlag);
			return (Object)map[original];
		}

		static void CopyTree(GameObject from, GameObject to, Dictionary<object, object> map)
		{
			to.layer = from.layer;
			to.tag = from.tag;
			to.isStatic = from.isStatic;
			to.sceneBlank = from.sceneBlank;
			map[from] = to;
			map[from.transform] = to.transform;
			foreach (Component c in from.components)
				if (!(c is Transform) && !c.destroyed) map[c] = to.AddComponent(c.GetType(), false);
			foreach (Transform child in from.transform.children)
			{
				if (child.go.destroyed) continue;
				var copy = new GameObject(child.go.name, false);
				copy.activeFlag = child.go.activeFlag;
				copy.transform.SetParent(to.transform, false);
				copy.transform.localPosition = child.localPosition;
				copy.transform.localRotation = child.localRotation;
				copy.transform.localScale = child.localScale;
				CopyTree(child.go, copy, map);
			}
		}

		// Engine components keep their state in private fields; all of them are copied, as the engine copies its native state.
		static void CopyEngineFields(Component from, object to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(from);
					if (!f.IsInitOnly) f.SetValue(to, v is Object o && map.TryGetValue(o, out object mapped) ? mapped : v);
				}
			}
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map, int level)
		{
			foreach (FieldInfo f in SerializedFields(from.GetType())) f.SetValue(to, Copy(f.GetValue(from), map, level));
		}

		static object Copy(object v, Dictionary<object, object> map, int level)
		{
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
			if (v is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
			if (v is Array a)
			{
				Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map, level), i);
				return na;
			}
			Type t = v.GetType();
			if (v is IList list && t.IsGenericType)
			{
				var nl = (IList)Activator.CreateInstance(t);
				foreach (object item in list) nl.Add(Copy(item, map, level));
				return nl;
			}
			if (!IsPlainClass(t) || level >= ClassLimit) return v;
			object n = New(t);
			CopyFields(v, n, map, level + 1);
			return n;
		}
	}
}
