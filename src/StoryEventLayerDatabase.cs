/*
 * ApplyLayer finds the first layer named layerName and passes its negated depth to SetZ on
 * target's localPosition. Unknown names change nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoryEventLayerDatabase : ScriptableObject {
	public string[] layerNames;
	public string[] layerDepthNames;
	
	public List<StoryEvent.Layer> layers = new List<StoryEvent.Layer>();
	
	public void ApplyLayer(Transform target, string layerName) {
		StoryEvent.Layer layer = layers.Find(l => l.name == layerName);
		if(layer != null) {
			target.localPosition = target.localPosition.SetZ(-layer.depth);
		}
	}
}
