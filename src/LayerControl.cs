using UnityEngine;

/// <summary>
/// The layer rules are described on each member below.
/// </summary>
public enum LayerControl {
	PROCESS_THIS_LAYER_ONLY,		// this layer only.
	PROCESS_THIS_LAYER_IF_HIT,		// all layers, but if convered by this layer do not process.
	PROCESS_BELOW_LAYERS			// all layers, no matter what is convered by this layer, process.
};
