/*
 * Shows one portrait NPC for a novel row. Play sets the texture at once; after 0.1 s it places the
 * portrait at one of four fixed local positions, either instantly or by a LeanTween move, and only
 * then starts the row's speech. A row without speech is finished by setting novelEndFlag, which
 * the manager polls. An unknown position or transition value ends in ErrorNovel.
 */
using UnityEngine;

public class TownNovelNpc : MonoBehaviour{
    /// <summary>
    /// Values start at 1 to match move_transition in the row data: 1 teleports and 2 scrolls.
    /// </summary>
    private enum NovelNpcTransition{
        teleportation = 1,
        scroll
    }

    public TownNovelTexture townNovelTexture;
    public NovelTalkMessage NovelTalkMessage;

    public void Play(MTownNovel mTownNovel,bool immediateExitFlag = false) {
        this.townNovelTexture.SetNPCTexture( mTownNovel.npc_texture_name );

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
                this.townNovelTexture.gameObject.transform.localPosition = movePosition;
                this.PlaySpeech( mTownNovel );
                break;
            case NovelNpcTransition.scroll:           // 移動
                //安全策　スクロールなのにスピーチがない場合の救済文
                  if( mTownNovel.speech == null || mTownNovel.speech == string.Empty ) {
                    // With immediateExitFlag set, the row is marked finished before the move
                    // starts, so the manager can begin the next row of the same speech_turn while
                    // this portrait is still moving. Without it, PlaySpeech sets the flag after
                    // the tween.
                    if( immediateExitFlag ) {
                        mTownNovel.novelEndFlag = true;
                    }
                  }

                LeanTween.moveLocal( this.townNovelTexture.gameObject, movePosition, mTownNovel.move_transition_time ).setOnComplete( () => {
                    this.PlaySpeech( mTownNovel );                    
                } );
                break;
            default:
                Debug.LogError( "TownNovelNpc SetMovePosition 規定外のmove_transition = " + mTownNovel.move_transition );
                TownNovelManager.ErrorNovel();
                return;
            }

            // Activated only after the move is set up; the manager hides both NPCs again when the
            // scene ends.
            if( !this.gameObject.activeSelf ) {
                this.gameObject.SetActive( true );
            }
        } );
    }

    /// <summary>
    /// A null or empty speech finishes the row here; otherwise NovelTalkMessage takes over the row.
    /// </summary>
    private void PlaySpeech( MTownNovel mTownNovel ) {
        if( mTownNovel.speech == null || mTownNovel.speech == string.Empty ) {
            mTownNovel.novelEndFlag = true;
        } else {
            this.NovelTalkMessage.Play( mTownNovel );
        }
    }
}
