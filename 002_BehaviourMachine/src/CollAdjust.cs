/*
 * Fits the parent's BoxCollider to this object's sprite each time the object is enabled. A sprite
 * drawn only in part uses its drawing dimensions; a fully drawn one uses its local corners.
 */
using UnityEngine;

public class CollAdjust : MonoBehaviour {

    public UISprite _UISprite;

	void Awake () {
        _UISprite = GetComponent<UISprite>();
	}

	void OnEnable () {
        BoxCollider boxCollider= transform.parent.GetComponent<BoxCollider>();

        UIWidget w = _UISprite;

        if( w != null ){
          // 分割表示しているか?
          if( w.drawRegion.x != 0f || w.drawRegion.y !=0f || w.drawRegion.z != 1f || w.drawRegion.w != 1f ){
              // 分割
              Vector4 V4 = w.drawingDimensions;

              // drawingDimensions is (left, bottom, right, top), so (-50, -20, 50, 20) gives
              // centre (0, 0) and size 100 by 40.
              boxCollider.center = new Vector3( ( V4.x + V4.z ) * 0.5f , ( V4.y + V4.w ) * 0.5f );
              boxCollider.size   = new Vector3( ( V4.z - V4.x ), ( V4.w - V4.y ) ) ;
          }else{
             // 未分割
	         Vector3[] corners = w.localCorners;

	         // Corner 0 is bottom-left and corner 2 is top-right, so the midpoint and the
	         // difference span the whole sprite.
	         boxCollider.center = Vector3.Lerp(corners[0], corners[2], 0.5f);
	         boxCollider.size = corners[2] - corners[0];
          }
        }
	}
}
