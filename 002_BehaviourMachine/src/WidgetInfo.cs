/*
 * Records a widget's depth and its world-space size and bounds, computed once at construction.
 */
using System;
using UnityEngine;


//============================================================
//Widget情報

[System.Serializable]
public class WidgetInfo
{
	public UIWidget _UIWidget;
	public int _Depth;
	public Boolean _OriColorSet;
	public Color _OriColor;
	
	public Vector2 _V2Size;
	public Vector4 _V4Rect;

	public WidgetInfo(UIWidget aUIWidget, int aDepth)
	{
		_UIWidget = aUIWidget ;
		_Depth = aDepth;

		var tpTransform = _UIWidget.transform;
		// Size is widget pixels times lossy scale, so width 200 at scale 0.5 gives 100. The rect
		// stores xMin, xMax, yMin and yMax centred on the transform position.
		_V2Size = new Vector3(tpTransform.lossyScale.x * _UIWidget.width, tpTransform.lossyScale.y * _UIWidget.height);
		_V4Rect = new Vector4(	tpTransform.position.x - _V2Size.x / 2f, tpTransform.position.x + _V2Size.x / 2f,
								tpTransform.position.y - _V2Size.y / 2f, tpTransform.position.y + _V2Size.y / 2f);
	}
}
