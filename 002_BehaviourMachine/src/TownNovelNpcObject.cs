/*
 * Completes a prefab-object novel row. After 0.1 s it checks the row's position and transition
 * values, raising ErrorNovel on any unknown one, then shows the container and sets novelEndFlag so
 * the manager moves to the next row. It accepts the same four positions and transition codes as
 * TownNovelNpc, but moves nothing and plays no speech.
 */
using UnityEngine;

public class TownNovelNpcObject : MonoBehaviour{
    private enum NovelNpcTransition{
        teleportation = 1,
        scroll
    }

    public void Play(MTownNovel mTownNovel,bool immediateExitFlag = false) {
        GameCoreRoot.instance.WaitThenCallbackRoutine(0.1f,()=> {
            Vector3 movePosition;

            //uiとかworldで位置が変わるものの回避
            switch( (NovelNpcPosition)mTownNovel.position ) {
                case NovelNpcPosition.off_screen_left:
                    movePosition = new Vector3( -660f,35f );
                    break;
                case NovelNpcPosition.in_screen_left:
                    movePosition = new Vector3( -90f,35f );
                    break;
                case NovelNpcPosition.in_screen_right:
                    movePosition = new Vector3( 390f,35f );
                    break;
                case NovelNpcPosition.off_screen_right:
                    movePosition = new Vector3( 1005f,35f );
                    break;
                default:
                    Debug.LogError( "TownNovelNpc SetMovePosition 規定外のposition = " + mTownNovel.position );
                    TownNovelManager.ErrorNovel();
                    return;
            }


            switch( (NovelNpcTransition)mTownNovel.move_transition ) {
            case NovelNpcTransition.teleportation:            // テレポート
                break;
            case NovelNpcTransition.scroll:           // 移動
                //安全策　スクロールなのにスピーチがない場合の救済文
                  if( mTownNovel.speech == null || mTownNovel.speech == string.Empty ) {
                    if( immediateExitFlag ) {
                        mTownNovel.novelEndFlag = true;
                    }
                  }
                break;
            default:
                Debug.LogError( "TownNovelNpc SetMovePosition 規定外のmove_transition = " + mTownNovel.move_transition );
                TownNovelManager.ErrorNovel();
                return;
            }

            if( !this.gameObject.activeSelf ) {
                this.gameObject.SetActive( true );
            }

            // Set for every row that passes both checks, whatever its transition, so such a row
            // never keeps the manager waiting; after an error return the flag stays unset.
            mTownNovel.novelEndFlag = true;
        } );
    }
}
