/*
 * Limits touch input to Unity layers named after Layers enum values, so each enum name must match
 * a layer name. SetLayer also records its choice; SetLayers opens a second layer without recording
 * either.
 */
using UnityEngine;
public class LayerManager
{
	private static Layers currnetLayer;

	public static Layers CurrnetLayer
	{
		get
		{
			return currnetLayer;
		}
	}

	public static void SetLayer(Layers layer)
	{
		currnetLayer = layer;
		SharedManager.TouchManager.TurnOffExcept(1 << LayerMask.NameToLayer(layer.ToString()));
	}

	public static void SetLayers(Layers layer1, Layers layer2)
	{
		SharedManager.TouchManager.TurnOffExcept(1 << LayerMask.NameToLayer(layer1.ToString()));
		SharedManager.TouchManager.TurnLayerOn(LayerMask.NameToLayer(layer2.ToString()));
	}
}
