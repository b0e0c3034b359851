/*
 * Each frame, shifts this renderer's main texture x offset by -0.05 per second, scaled by frame
 * time.
 */
using UnityEngine;

public class BgScroll : MonoBehaviour {

    //スクロールのスピードを設定する
    float speed = -0.05f;

    void Update()
    {
        //uvスクロールのスピードを決める（x,y，つまりスクロールの方向です（０から１の間で設定してください））
        Vector2 offset = new Vector2(Time.deltaTime * speed, 0);
        //ここで質感に設定できる変数両方としてスクロールスピードを入力しています
        GetComponent<Renderer>().material.mainTextureOffset += offset;

    }
}
