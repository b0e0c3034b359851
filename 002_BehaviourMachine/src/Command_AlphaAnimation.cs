/**
* @file    Command_AlphaAnimation.cs
* @brief   キャラクターのアルファを滑らかに変更するコマンド
*/

using UnityEngine;

public class Command_AlphaAnimation : CommandCompornent
{
    [SerializeField, Tooltip("アルファを変更する対象")]
    private ScenarioCharacter target = null;            //!< アルファを変更する対象

    [Tooltip("移動させるアルファ値")]
    [SerializeField]
    private float alpha = 0.0f;                         //!< 移動させるアルファ値
    [Tooltip("アニメーションの時間")]
    [SerializeField]
    private float time = 0.0f;                          //!< アニメーションの時間
    [SerializeField, Tooltip("アニメーションタイプ")]
    private Easing.EasingType easingType = Easing.EasingType.linear;
                                                        //!< アニメーションタイプ
    private SkeletonAnimation skeleton;

    /**
    * @fn     OnInit()
    * @brief  実行時初期化
    * @retval false 即座にOnRunを処理する
    * @retval true  即座にOnRunを処理しない
    */
    public override bool OnInit()
    {
        this.skeleton = this.target.characterObject.GetComponentInChildren<SkeletonAnimation>();

        CharacterAlphaController alpha_controller = this.target.gameObject.GetComponent<CharacterAlphaController>();
        if (alpha_controller == null)   //コンポーネントないから追加
        {
            alpha_controller = this.target.gameObject.AddComponent<CharacterAlphaController>();
        }

        // Passes the change needed to reach the set alpha: current 1 with target 0.3 gives -0.7.
        alpha_controller.Excecute(this.target, this.alpha - this.skeleton.Skeleton.A, this.time, this.easingType);

        // The command ends at once; the fade goes on in the controller while the chain continues.
        return true;
    }

    /**
    * @fn     OnRun()
    * @brief  実行時初期化の後呼ばれる処理
    * @retval true  OnFinishへ進む
    * @retval false 次のフレームもこの処理が呼ばれる
    */
    public override bool OnRun()
    {
        return true;
    }

    /**
    * @fn    OnFinish()
    * @brief 終了時処理
    */
    public override void OnFinish()
    {
        base.OnFinish();
    }
}
