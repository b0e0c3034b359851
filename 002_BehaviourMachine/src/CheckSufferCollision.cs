/*
 * Each late update gathers every EnemySymbol under _Symbol, then every EnemySymbolHitBox under
 * each enemy, and puts in _hit the boxes whose centre OutCheck rejects: a centre on an obstacle,
 * or one with no ground under it. OnDrawGizmos draws a red cross over each box in _hit. The draw
 * flag links the two passes. A scan sets it and the gizmo pass clears it, so _hit is rebuilt at
 * most once between gizmo draws.
 */
using UnityEngine;
using System.Collections.Generic;

public class CheckSufferCollision : DefaultManagedExecInEdit {
    public GameObject _Symbol;
    public List<EnemySymbol> _enemys;
    public List<EnemySymbolHitBox> _Hitboxes;
    public List<EnemySymbolHitBox> _hit;

    /// <summary>
    /// This is set after every late update and cleared only in OnDrawGizmos. While it is true the
    /// scan is skipped, so the list the gizmos read stays fixed.
    /// </summary>
    private bool draw = false;
    private Vector3 boxPos;

    protected override void LateUpdateBoth() {
        if (_Symbol != null) {
            // The enemy list is refreshed on every call, even when the scan below is skipped.
            _enemys.Clear();
            _enemys.AddRange(_Symbol.GetComponentsInChildren<EnemySymbol>());
        }

        if (_Symbol != null)
        {
            if (draw)
            {
                return;
            }

            //hit判定繰り返すので,始めにリストを空にしておきます
            if (_hit != null)
            {
                _hit.Clear();
            }
            
            for (int i = 0; i < _enemys.Count; i++)
            {
                //1ループごとに_Hitboxesからデータ消します
                if (_Hitboxes != null)
                {
                    // This is cleared for each enemy, so during the inner loop _Hitboxes holds
                    // only the current enemy's boxes.
                    _Hitboxes.Clear();
                }

                _Hitboxes.AddRange(_enemys[i].GetComponentsInChildren<EnemySymbolHitBox>());

                for (int j = 0; j < _Hitboxes.Count; j++ )
                {
                    boxPos = _Hitboxes[j].transform.position;
                    if (OutCheck(new Vector2(boxPos.x,boxPos.y)))
                    {
                        _hit.Add(_Hitboxes[j]);
                    }
                }

            }
        }
        draw = true;
    }

    /// <summary>
    /// raycastの引数にvector2が入ってるのでボックスの段車の時は+ー両方ともtransform.pos足すとできる
    /// Physics.Raycastに第一引数はいるやつはvector3が入ってるので完全に上と穴してあげないとだめ
    /// </summary>
    /// <param name="aPos"></param>
    /// <returns></returns>
    bool OutCheck(Vector2 aPos)
    {
        // A zero direction makes each Raycast a test of the shapes at the point itself. For
        // example, a box over ground with no obstacle passes both checks and returns false. A box
        // with nothing on the ground layer under it returns true.
        bool isOut = false;

        var enebit = 1 << Constants.LAYER_OBSTACLE;
        if (Physics2D.Raycast(new Vector2(aPos.x, aPos.y),Vector2.zero, 100f, enebit).collider != null)
        {
            isOut = true;
        }

        enebit = 1 << Constants.LAYER_GROUND;
        if (Physics2D.Raycast(new Vector2(aPos.x, aPos.y), Vector2.zero, 100f, enebit).collider == null)
        {
            isOut = true;
        }

        return isOut;
    }

    protected void GetHitBox(EnemySymbol _ene) {
        _Hitboxes.AddRange(_ene.gameObject.GetComponentsInChildren<EnemySymbolHitBox>());
    }

    void OnDrawGizmos()
    {
        // With no list there is nothing to draw, but draw is still cleared so the next late update
        // scans again.
        if (_hit == null)
        {
            draw = false;
            return;
        }

        Gizmos.color = Color.red;

        foreach (var hit in _hit)
        {
            Vector3 pos1 = new Vector3(hit.transform.position.x - hit._Rect.width / 2, hit.transform.position.y + hit._Rect.height / 2, 0); //左上端
            Vector3 pos2 = new Vector3(hit.transform.position.x + hit._Rect.width / 2, hit.transform.position.y - hit._Rect.height / 2, 0); //右下端

            //BOXの左下と右上
            Vector3 pos3 = new Vector3(hit.transform.position.x - hit._Rect.width / 2, hit.transform.position.y - hit._Rect.height / 2, 0); //左下端
            Vector3 pos4 = new Vector3(hit.transform.position.x + hit._Rect.width / 2, hit.transform.position.y + hit._Rect.height / 2, 0); //右上端
            Gizmos.DrawLine(pos1, pos2);
            Gizmos.DrawLine(pos3, pos4);
        }
        Gizmos.color = Color.white;

        draw = false;
    }

}
