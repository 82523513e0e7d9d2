/*
 * Lays out a dialog from top to bottom: an optional title, an optional message and a list of child
 * objects added through the Add methods. Each Add call reparents the object under uiRoot and
 * appends it, so call order is layout order. Apply stacks everything downward from y 0 using the
 * Offset gaps, groups horizontal contexts into centred rows, then shifts all content up by half
 * the total height and sets the background height to that total.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class FlexibleDialog
{
	/// <summary>
	/// Spacing in local units used by Apply between the window edges, title, message and rows.
	/// </summary>
	[Serializable]
	public class Offset
	{
		public float windowTop;
		public float titleToMessage;
		public float messageToButtons;
		public float buttonToButtonX;
		public float buttonToButtonY;
		public float windowBottom;
	}

	[Serializable]
	public class Context
	{
		public ContextType type;
		public GameObject instance;
		/// <summary>
		/// Marks a context that shares a row with its horizontal neighbours.
		/// </summary>
		public bool horizontal;

		public string editorTemplateName;
	}
	public enum ContextType
	{
		Label,
		Button,
		InputField,
		Other,
	}
}

public partial class FlexibleDialog : MonoBehaviour 
{
	public UILabel title;
	public UILabel message;
	public UISlicedSprite bg;
	public UIPanel panel;

	public Transform	uiRoot;
	public List<Context>		contexts = new List<Context>();
	public Offset		offset = new Offset();

	public void AddButton(GameObject instance, GameObject messageTarget, string messageMethod)
	{
		var context = new Context();
		context.type = ContextType.Button;
		context.instance = instance;
		context.instance.transform.parent = uiRoot;
		context.instance.transform.localPosition = Vector3.zero;
		context.instance.transform.localScale = Vector3.one;

		// Buttons send messageMethod to messageTarget through the first UIButtonMessage found in
		// the instance.
		var buttonMessage = context.instance.GetComponentInChildren<UIButtonMessage>();
		buttonMessage.target = messageTarget;
		buttonMessage.functionName = messageMethod;

		contexts.Add(context);
	}
	public void AddLabel(GameObject instance)
	{
		var context = new Context();
		context.type = ContextType.Label;
		context.instance = instance;
		context.instance.transform.parent = uiRoot;
		context.instance.transform.localPosition = Vector3.zero;
		context.instance.transform.localScale = Vector3.one;

		contexts.Add(context);
	}
	public void AddInputField(GameObject instance, GameObject messageTarget, string messageMethod)
	{
		var context = new Context();
		context.type = ContextType.InputField;
		context.instance = instance;
		context.instance.transform.parent = uiRoot;
		context.instance.transform.localPosition = Vector3.zero;
		context.instance.transform.localScale = Vector3.one;

		var input = context.instance.GetComponentInChildren<UIInput>();
		input.eventReceiver = messageTarget;
		input.functionName = messageMethod;

		contexts.Add(context);
	}
	public void AddOther(GameObject instance)
	{
		var context = new Context();
		context.type = ContextType.Other;
		context.instance = instance;
		context.instance.transform.parent = uiRoot;
		context.instance.transform.localPosition = Vector3.zero;
		context.instance.transform.localScale = Vector3.one;

		contexts.Add(context);
	}
	public void Apply()
	{
		// 折り返すので、まずは大まかにYのみを計算する
		var current = Vector3.zero;

		// 上にあけておく
		current.y -= offset.windowTop;

		// タイトルを設定
		var bound = new Bounds();
		if(!string.IsNullOrEmpty(title.text))
		{
			var relative = message.transform.parent;
			bound = NGUIMath.CalculateRelativeWidgetBounds(relative, title.transform);
			// Each element is placed at its centre: move down half its height, place it, then move
			// down the other half.
			current.y -= bound.extents.y;

			// 位置を補正
			title.transform.localPosition = new Vector3(
				title.transform.localPosition.x, current.y, title.transform.localPosition.z);

			current.y -= bound.extents.y;
		}

		current.y -= offset.titleToMessage;

		// メッセージを設定
		if(!string.IsNullOrEmpty(message.text))
		{
			var relative = message.transform.parent;
			bound = NGUIMath.CalculateRelativeWidgetBounds(relative, message.transform);
			current.y -= bound.extents.y;

			// 位置を補正
			message.transform.localPosition = new Vector3(
				message.transform.localPosition.x, current.y, message.transform.localPosition.z);

			current.y -= bound.extents.y;
		}

		current.y -= offset.messageToButtons;

		// オブジェクトの大きさをすべて調べる
		var boundsList = new List<Bounds>();
		for(var i=0; i<contexts.Count; i++)
		{
			var context = contexts[i];
			if(context.instance == null)
			{
				// A missing instance gets an empty Bounds, so the lists stay aligned by index and
				// it takes no space.
				boundsList.Add(new Bounds());
				continue;
			}

			bound = NGUIMath.CalculateRelativeWidgetBounds(context.instance.transform);
			boundsList.Add(bound);
		}

		// 縦横ごとにリストにして保持する
		var lineContextList = new List<List<Context>>();
		var lineBoundList = new List<List<Bounds>>();
		List<Context> context2List = null;
		List<Bounds> bounds2List = null;
		bool last = false;
		// A run of horizontal contexts forms one row, and the non-horizontal context right after a
		// run joins that row as its last item; other non-horizontal contexts get a row each. For
		// example H, H, V, V gives rows [H, H, V] and [V].
		for(var i=0; i<contexts.Count; i++)
		{
			var context = contexts[i];
			var bounds = boundsList[i];

			if(context.horizontal && !last)
			{
				context2List = new List<Context>();
				bounds2List = new List<Bounds>();
				lineContextList.Add(context2List);
				lineBoundList.Add(bounds2List);
				context2List.Add(context);
				bounds2List.Add(bounds);
			}
			else if(context.horizontal && last)
			{
				context2List.Add(context);
				bounds2List.Add(bounds);
			}
			else if(!context.horizontal && !last)
			{
				context2List = new List<Context>();
				bounds2List = new List<Bounds>();
				lineContextList.Add(context2List);
				lineBoundList.Add(bounds2List);
				context2List.Add(context);
				bounds2List.Add(bounds);
			}

			if(!context.horizontal)
			{
				if(last)
				{
					bounds2List.Add(bounds);
					context2List.Add(context);
				}
			}

			last = context.horizontal;
		}

		// 2次元リストの高さを調べる
		for(var i=0; i<lineContextList.Count; i++)
		{
			// height is a half height, so it is subtracted once before placing the row and once
			// after.
			var height = lineBoundList[i].FindBestPriority((b)=>b.extents.y, true);

			// 高さを足す
			current.y -= height;

			// 横幅を設定
			var currentList = Vector3.zero;
			for(var j=0; j<lineContextList[i].Count; j++)
			{
				var context = lineContextList[i][j];
				currentList.x += lineBoundList[i][j].extents.x;
				// A null instance is skipped here, like the other loops.
				if(context.instance != null)
				{
					context.instance.transform.localPosition = new Vector3(
						currentList.x, current.y, context.instance.transform.localPosition.z);
				}
				currentList.x += lineBoundList[i][j].extents.x;
				currentList.x += offset.buttonToButtonX;
			}
			// Example: two items 100 wide with buttonToButtonX 20 are placed at x 50 and 170, the
			// row is 220 wide, and the shift by 110 below puts them at -60 and 60.
			currentList.x -= offset.buttonToButtonX;

			// 行の長さを元に中身を平行移動
			for(var j=0; j<lineContextList[i].Count; j++)
			{
				var context = lineContextList[i][j];
				if(context.instance == null)
				{
					continue;
				}
				context.instance.transform.localPosition -= currentList*0.5f;
			}

			current.y -= height;
			current.y -= offset.buttonToButtonY;
		}

		// 最後のオフセットを引く
		current.y += offset.buttonToButtonY;
		current.y -= offset.windowBottom;

		// このYを元に中身を下に移動する
		title.transform.localPosition -= current*0.5f;
		message.transform.localPosition -= current*0.5f;
		for(var i=0; i<contexts.Count; i++)
		{
			var context = contexts[i];
			if(context.instance == null)
			{
				continue;
			}
			context.instance.transform.localPosition -= current*0.5f;
		}

		bg.transform.localScale = new Vector3(
			bg.transform.localScale.x, Mathf.Abs(current.y), bg.transform.localScale.z);
	}
}
