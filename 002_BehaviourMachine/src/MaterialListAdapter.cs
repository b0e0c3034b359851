/*
 * Rebuilds a grid of MaterialCell rows from a user material list, one cell for each material whose
 * count is not zero. It then asks the grid to lay out again and moves the slider, if any, back to
 * 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MaterialListAdapter : MonoBehaviour
{
    public UIGrid _Grid;
    public UISlider _Slider;
    public GameObject _Pref_CellObj;

    public List<MaterialCell> _MaterialCells = new List<MaterialCell>();


    void Awake(){
        // The prefab is a disabled template; each clone is enabled right after AddChild.
        _Pref_CellObj.SetActive( false );
    }

    // マイアイテムリスト描画関連
    public void LoadData( IList<TUserMaterial> list )
    {
        _Grid.transform.RemoveChildren();
        _MaterialCells.Clear();
        GameObject go = null;
        foreach( TUserMaterial userMaterial in list )
        {
            // Only a count of exactly zero is skipped, so any other count gets a cell.
            if( userMaterial.num == 0 ){
                continue;
            }

            go = NGUITools.AddChild( _Grid.gameObject, _Pref_CellObj );
            go.SetActive( true );

            MaterialCell cell = go.GetComponent<MaterialCell>();
            _MaterialCells.Add( cell );

            cell.SetData( userMaterial );
        }

        // Sets the grid to lay out the new children again, which the cells need to appear in
        // order.
        _Grid.repositionNow = true;

        if( _Slider != null ){
            _Slider.value = 0.0f;
        }
    }

}
