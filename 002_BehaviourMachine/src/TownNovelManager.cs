/*
 * Runs the town novel scenes. PlayNovel sorts a scene's rows by speech_turn into a queue and
 * starts the Update state machine, which moves from none through init and playing to end. Playing
 * hands one row at a time to the first NPC, the second NPC or the object presenter, then waits
 * until that row's novelEndFlag is set. EndNovel reports the static playMNovelTrigger to the
 * server, fades back, hides everything and runs the stored completion callback. The check methods
 * choose what to play: quest results set playMNovelTrigger, and TUserNovelCheck chains quest and
 * panel novels by re-entering NovelCheck from each novel's completion callback. ErrorNovel is the
 * shared exit for failures and returns the player to the init scene.
 */
#define _DEBUGLOGFATAL

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// タウンノベルのメインマネージャー
/// </summary>
public class TownNovelManager : SingletonMonoBehaviour<TownNovelManager>{
    /// <summary>
    /// Presenters for rows whose npc_number is 1 and 2; both start hidden and become visible from
    /// their own Play.
    /// </summary>
    public TownNovelNpc townNovelNpc1;
    public TownNovelNpc townNovelNpc2;
    /// <summary>
    /// Prefabs searched by exact name for rows with npc_number 10; the first one whose name equals
    /// npc_texture_name is cloned.
    /// </summary>
    public List<GameObject> townNpcObjectList;
    /// <summary>
    /// Parent of those clones; its children are destroyed on Awake and again when a scene ends.
    /// </summary>
    public TownNovelNpcObject townNovelNpcObject;

    /// <summary>
    /// Drives Update; any value other than none counts as playing for isPlay and makes PlayNovel
    /// refuse a second scene.
    /// </summary>
    private TownNovelState townNovelState;
    /// <summary>
    /// Rows of the current scene in ascending speech_turn, rebuilt by each PlayNovel call.
    /// </summary>
    private Queue<MTownNovel> mTownNovelQueue;
    /// <summary>
    /// Row being shown; null lets Playing take the next row, and PlayMTownNovel sets it back to
    /// null once that row finishes.
    /// </summary>
    private MTownNovel currentPlayingMTownNovel;
    /// <summary>
    /// Panel-mission triggers found by SetPlayNovelTriggerList that still have to be played, one
    /// novel at a time.
    /// </summary>
    private Queue<MNovelTrigger> runPanelTriggerQueue = new Queue<MNovelTrigger>();
    public UIRoot uiRoot;
    /// <summary>
    /// Trigger of the novel being played or about to be played; EndNovel registers its trigger_id
    /// and clears it, and while it is non-null NovelCheck plays it as the quest novel.
    /// </summary>
    public static MNovelTrigger playMNovelTrigger = null;
    /// <summary>
    /// Invoked once when the TUserNovelCheck chain has no more novels to play, then cleared.
    /// </summary>
    public static System.Action firstNovelCheckCallBack;

    private enum TownNovelState{
        none,
        init,
        playing,
        end
    }

    /// <summary>
    /// Callback given to PlayNovel; EndNovel runs it once after the fade back and then drops it.
    /// </summary>
    private System.Action onComplete;

    /// <summary>
    /// Hides both NPCs, the leftover object clones and the novel UI, so nothing shows until a scene
    /// starts.
    /// </summary>
    protected override void Awake() {
        this.townNovelNpc1.gameObject.SetActive( false );
        this.townNovelNpc2.gameObject.SetActive( false );
        this.DeleteNpcObjectChild();
        this.uiRoot.gameObject.SetActive( false );
    }

    public bool isPlay {
        get {
            return !(this.townNovelState == TownNovelState.none);
        }
    }


    /// <summary>
    /// Init runs for a single frame, after which playing is polled every frame. On end the state is
    /// set to none before EndNovel, so EndNovel runs only once and its later completion callback
    /// can start another novel through PlayNovel, which accepts only none.
    /// </summary>
    private void Update() {
        switch( this.townNovelState ) {
        case TownNovelState.none:
            break;
        case TownNovelState.init:
            Init();
            this.townNovelState = TownNovelState.playing;
            break;
        case TownNovelState.playing:
            Playing();
            break;
        case TownNovelState.end:
            this.townNovelState = TownNovelState.none;
            EndNovel();

            break;
        }
    }


    /// <summary>
    /// Shows the UI and input blocker, then after 0.3 s fades to black over 3 s. The player is
    /// frozen with dontMove both as soon as a local player exists and again after the fade ends.
    /// </summary>
    private void Init() {
        this.uiRoot.gameObject.SetActive( true );
        this.SetBlock();

        GameCoreRoot.instance.WaitThenCallbackRoutine(0.3f,()=> {
            FadeManager.FadeBlack( true,3f,()=>{
                this.WaitThenCallbackRoutine(()=> {return PlayerCharacter.LocalPlayer != null;},()=> {
                    PlayerCharacter.LocalPlayer.dontMove = true;
                });
            },false,true );
        } );

        this.WaitThenCallbackRoutine(()=> {return PlayerCharacter.LocalPlayer != null;},()=> {
          PlayerCharacter.LocalPlayer.dontMove = true;
        });
        
    }

    private void SetBlock() {
        UiManager.instance.SetBlocker(true, false);
    }

    /// <summary>
    /// A new row is taken only while none is in progress, and the scene ends once the current row
    /// is cleared and the queue is empty.
    /// </summary>
    private void Playing() {
        if( this.currentPlayingMTownNovel == null && this.mTownNovelQueue.Count != 0 ) {
            this.currentPlayingMTownNovel = this.mTownNovelQueue.Dequeue();

            StartCoroutine( PlayMTownNovel() );
        } else if( this.currentPlayingMTownNovel == null && this.mTownNovelQueue.Count == 0 ) {
            this.townNovelState = TownNovelState.end;
        }
    }


    /// <summary>
    /// Peeks at the next row to choose immediateExitFlag. With turns 1, 1, 2, the first row sees
    /// another turn-1 row and passes true, so a scrolling row without speech can count as finished
    /// while its move still runs; the second row sees turn 2 and passes false.
    /// </summary>
    private IEnumerator PlayMTownNovel(){
        if( this.currentPlayingMTownNovel != null ) {
            if( this.mTownNovelQueue != null && this.mTownNovelQueue.Count >= 1) {
                if( this.currentPlayingMTownNovel.speech_turn == this.mTownNovelQueue.Peek().speech_turn ) {
                    SetNovelNpc( this.currentPlayingMTownNovel, true );
                } else {

                    SetNovelNpc( this.currentPlayingMTownNovel, false );
                }
            } else {
                SetNovelNpc( this.currentPlayingMTownNovel, false );
            }

            // 演出終了を待つ
            while( !this.currentPlayingMTownNovel.novelEndFlag ) {
                // The blocker is set again on every 0.1 s poll for as long as the row is
                // unfinished.
                this.SetBlock();
                yield return new WaitForSeconds( 0.1f );
            }

            // Clearing this lets Playing dequeue the next row on its next frame.
            this.currentPlayingMTownNovel = null;
        } else {
            Debug.LogError( "PlayMTownNovel currentPlayingMTownNovel が null" );
            ErrorNovel();
        }
    }

    /// <summary>
    /// Routes a row by npc_number: 1 and 2 go to the two portrait NPCs, 10 clones a named prefab
    /// under townNovelNpcObject, and any other value ends in ErrorNovel.
    /// </summary>
    private void SetNovelNpc( MTownNovel mTownNovel, bool immediateExitFlag = false ) {
        switch( mTownNovel.npc_number ) {
        case 1:
            this.townNovelNpc1.Play( mTownNovel, immediateExitFlag );
            break;
        case 2:
            this.townNovelNpc2.Play( mTownNovel, immediateExitFlag );
            break;
        case 10:
            var nowObjectList = this.townNpcObjectList.Where( a => a.name == mTownNovel.npc_texture_name ).ToList();

            if( nowObjectList == null || nowObjectList.Count == 0 ) {
                Debug.LogError( "SetNovelNpcObject " + mTownNovel.npc_texture_name + " は存在しないオブジェクト" );
                ErrorNovel();
            } else {
                // Only the first prefab with a matching name is cloned. Removing the "(Clone)"
                // suffix makes the clone's name equal npc_texture_name again, and its
                // TownNovelTexture loads that same name as the texture path.
                var npcObject = GameObject.Instantiate( nowObjectList[0] );

                npcObject.transform.parent = this.townNovelNpcObject.transform;
                npcObject.transform.localScale = Vector3.one;
                npcObject.name = npcObject.name.Replace( "(Clone)", string.Empty );

                var townNovelTexture = npcObject.GetComponentInChildren<TownNovelTexture>();
                townNovelTexture.SetNPCTexture( mTownNovel.npc_texture_name );


                // Object rows are always played with immediateExitFlag false;
                // TownNovelNpcObject.Play marks them finished after its short delay.
                this.townNovelNpcObject.Play( mTownNovel,false );
            }
            break;
        default:
            Debug.LogError( "SetNovelNpc npc_number に規定外のnumber " + mTownNovel.npc_number + " が設定されている" );
            ErrorNovel();
            break;
        }
    }

    /// <summary>
    /// Does its work only when a trigger is set. After the server accepts the trigger_id, it clears
    /// the trigger and fades back from black over 3 s. It then hides both NPCs, destroys the object
    /// clones, lets the player move, hides the UI and fires onComplete once. If the request fails,
    /// the trigger is cleared and ErrorNovel is shown.
    /// </summary>
    private void EndNovel() {
        if( playMNovelTrigger == null ) {
            return;
        }
        var apiNovelRegist = new ApiNovelRegist();
          apiNovelRegist.SendRequest( playMNovelTrigger.trigger_id,()=> {
            // Cleared before onComplete runs, so a NovelCheck re-entered through that callback
            // does not boot the same quest novel again.
            playMNovelTrigger = null;

            FadeManager.FadeBlack( false,3f,()=>{
              this.townNovelNpc1.gameObject.SetActive( false );
              this.townNovelNpc2.gameObject.SetActive( false );
              this.DeleteNpcObjectChild();

              GameCoreRoot.instance.WaitThenCallbackRoutine(()=> {return PlayerCharacter.LocalPlayer != null;},()=> {
                PlayerCharacter.LocalPlayer.dontMove = false;
              });

              this.uiRoot.gameObject.SetActive( false );

              if( this.onComplete != null ) {
                  this.onComplete();
                  this.onComplete = null;
              }
            },false,false );
          },() =>{
            Debug.LogError( "ApiNovelRegist失敗 trigger_id = " + playMNovelTrigger.novel_id );
            playMNovelTrigger = null;
            ErrorNovel();
          } );
    }

    /// <summary>
    /// While another scene is in any state but none, this resets the state and shows ErrorNovel; a
    /// null list also ends in ErrorNovel. Otherwise the list is sorted in place by speech_turn,
    /// which reorders the caller's list, and is copied into a fresh queue. Setting init lets the
    /// next Update begin the scene.
    /// </summary>
    public void PlayNovel( List<MTownNovel> mTownNovelList , System.Action endCallBack = null) {
        if( this.townNovelState != TownNovelState.none ) {
            this.townNovelState = TownNovelState.none;
            ErrorNovel();
            Debug.LogError( "ノベルを多重再生しようとした" );
            return;
        }

        if( mTownNovelList != null ) {
            this.mTownNovelQueue = new Queue<MTownNovel>();
            mTownNovelList.Sort( (a,b) => a.speech_turn - b.speech_turn );

            foreach( MTownNovel mTownNovel in mTownNovelList ) {
                this.mTownNovelQueue.Enqueue( mTownNovel );
            }
        } else {
            Debug.LogError( "mTownNovel は NULL だった" );
            ErrorNovel();
            return;
        }

        this.onComplete = endCallBack;

        this.townNovelState = TownNovelState.init;
    }

    /// <summary>
    /// Static so that the NPC presenters and the static checks can call it without an instance.
    /// Both dialog callbacks do the same thing: play a sound, call EndNovel if a manager exists,
    /// and load the init scene.
    /// </summary>
    public static void ErrorNovel() {
        SoundManager.instance.PlaySE( 1, 4, 0 );

        DialogManager.OpenDialogOneButton(
            "ノベルエラー"
            ,"エラーが発生しました。タイトルへ戻ります。"
            ,"OK"
            ,()=> {
                SoundManager.instance.PlaySE( 1, 1, 0 );

                if( TownNovelManager.hasInstance ) {
                    TownNovelManager.instance.EndNovel();
                }

                SceneManager.LoadInitScene();
            }
            ,()=> {
                SoundManager.instance.PlaySE( 1, 1, 0 );

                if( TownNovelManager.hasInstance ) {
                    TownNovelManager.instance.EndNovel();
                }

                SceneManager.LoadInitScene();
            }
        );
    }

    /// <summary>
    /// クエスト結果でノベルのチェック
    /// </summary>
    public static void NovelCheckQuestEnd() {
        // Finds the user's record for UserDataManager._QuestId; if there is none, ErrorNovel is
        // shown and nothing is checked.
        TUserQuest currentTUserQuest = null;
        foreach( var tUserQuest in UserDataManager.instance._UserDataCur.t_user_quest ) {
            if( tUserQuest.quest_id == UserDataManager._QuestId ) {
                currentTUserQuest = tUserQuest;
                break;
            }
        }

        if( currentTUserQuest == null ) {
            Debug.LogError( "NovelCheck QuestResult currentTUserQuest が無かった" );
            ErrorNovel();
            return;
        }

        List<MNovelTrigger> mNovelTriggerList = DatabaseHelper.GetMNovelTriggerList();

        // Trigger types other than questCleared, exploreingName and buttleCleared are only logged.
        // Only questCleared triggers whose trigger_param_1 is this quest are acted on; when
        // several qualify, each later one replaces the earlier one in playMNovelTrigger.
        foreach( var mNovelTrigger in mNovelTriggerList ) {
            if( mNovelTrigger.novel_trigger != (int)NovelTrigger.questCleared
                && mNovelTrigger.novel_trigger != (int)NovelTrigger.exploreingName 
                && mNovelTrigger.novel_trigger != (int)NovelTrigger.buttleCleared ) {
                Debug.LogError( "novel_trigger = " + mNovelTrigger.novel_trigger + " はまだ未実装のトリガーID" );
            }

            if( mNovelTrigger.novel_trigger == (int)NovelTrigger.questCleared
                &&  mNovelTrigger.trigger_param_1 == currentTUserQuest.quest_id ) {

                if( playMNovelTrigger != null ) {
                    Debug.LogError( "ノベルを多重再生しようとした 消えるノベルID = " + playMNovelTrigger.novel_id );
                }

                CheckBootTUserQuest( currentTUserQuest, mNovelTrigger );
            }
        }
    }

    /// <summary>
    /// Marks the trigger to play only when the quest has been cleared at least once and no user
    /// novel record has a novel_id equal to the trigger's trigger_id; otherwise playMNovelTrigger
    /// is left as it was.
    /// </summary>
    private static void CheckBootTUserQuest( TUserQuest tUserQuest, MNovelTrigger mNovelTrigger ) {
        bool existsNovel = false;

        foreach( var tUserNovel in UserDataManager.instance._TUserNovel ) {
            if( mNovelTrigger.trigger_id == tUserNovel.novel_id ) {
                existsNovel = true;
                break;
            }
        }

        if( tUserQuest.clears >= 1 && !existsNovel ) {
            playMNovelTrigger = mNovelTrigger;
        }
    }

    /// <summary>
    /// ページ読み込み時にノベルを再生するかのチェック
    /// </summary>
    public void TUserNovelCheck() {
        // The blocker stays up for the whole check chain; NovelCheck lifts it only when the chain
        // runs out and firstNovelCheckCallBack is set.
        UiManager.instance.SetBlocker( true,false );


        // The user novel list tells which novels were already seen, so a missing or empty list is
        // fetched before checking.
        if( UserDataManager.instance._TUserNovel == null || UserDataManager.instance._TUserNovel.Length == 0 ) {
            var apiNovelIndex = new ApiNovelIndex();
            apiNovelIndex.SendRequest( () => {
                this.NovelCheck();
            }
            , () => {
                Debug.LogError( "ApiNovelIndex 失敗" );
                ErrorNovel();
            }
            );
        } else {
            NovelCheck();
        }
    }

    /// <summary>
    /// Set once the panel mission index has been requested, so later NovelCheck calls on this
    /// manager skip the request and only drain runPanelTriggerQueue.
    /// </summary>
    bool apiPanelMissionApiCheckFlag = false;

    /// <summary>
    /// Each pass does one step and is re-entered from the end of each novel. A pending quest
    /// trigger is played first; next the panel data is fetched once and its novels are queued; then
    /// the queue is drained; when it is empty, the first-check callback runs. One quest novel and
    /// two panel novels take four passes: quest, fetch plus panel 1, panel 2, callback.
    /// </summary>
    private void NovelCheck() {
        // quest系
        if( TownNovelManager.playMNovelTrigger != null ) {
            BootNovel( playMNovelTrigger,() => {
                this.NovelCheck();
            });
        //panel系
        } else if( this.apiPanelMissionApiCheckFlag == false ) {
            this.apiPanelMissionApiCheckFlag = true;

            var apiPanelMissionIndex = new ApiPanelMissionIndex();
            apiPanelMissionIndex.SendRequest( () =>{
              SetPlayNovelTriggerList();
              CheckPanelMissionRewardNovel();
            } ,()=> {
              ErrorNovel();
            } );
        } else if( this.runPanelTriggerQueue.Count == 0 ) {
            if( TownNovelManager.firstNovelCheckCallBack != null ) {
                TownNovelManager.firstNovelCheckCallBack();
                TownNovelManager.firstNovelCheckCallBack = null;
                UiManager.instance.SetBlocker( false,false );
            } else {
                Debug.LogError( "firstNovelCheckCallBack が空だった" );
            }
        } else {
            CheckPanelMissionRewardNovel();
        }
    }

    /// <summary>
    /// Fills runPanelTriggerQueue from three sources in this order: getPanelSet triggers for panel
    /// sets, panelSetGet triggers for newly got panel ids, and panelComplete triggers for completed
    /// set ids. A trigger is queued only if no user novel has a novel_id equal to its trigger_id.
    /// </summary>
    private void SetPlayNovelTriggerList() {
        var gotPanelIdsList = UserDataManager.instance._PanelReward.panel_ids.ToList();
        var completePanelSetIdList = UserDataManager.instance._PanelReward.set_ids.ToList();
        var userPanelList = UserDataManager.instance._TUserPanel.ToList();
        var userPanelSetList = UserDataManager.instance._TUserPanelSet.ToList();
        var mNovelTriggerList = DatabaseHelper.GetMNovelTriggerList();

        // パネルセットが消化されているかチェック
        foreach( var tUserPanelSet in userPanelSetList ) {
            var panelsInSet = userPanelList.Where( a => a.panel_set_id == tUserPanelSet.panel_set_id ).ToList();
            bool allPlayedFlag = true;

            // A set counts only when every panel in it has cleared equal to 0; a set with no
            // panels counts as well.
            foreach( var userPanel in panelsInSet ) {
                if( userPanel.cleared != 0 ) {
                    allPlayedFlag = false;
                    break;
                }
            }

            if( allPlayedFlag) {
                var panelTriggers = mNovelTriggerList.Where( a => a.novel_trigger == (int)NovelTrigger.getPanelSet && a.trigger_param_1 == tUserPanelSet.panel_set_id ).ToList();

                foreach( var mNovelTrigger in panelTriggers ) {
                    bool existsNovel = false;

                    foreach( var tUserNovel in UserDataManager.instance._TUserNovel ) {
                        if( tUserNovel.novel_id == mNovelTrigger.trigger_id ) {
                            existsNovel = true;
                            break;
                        }
                    }

                    if( !existsNovel ) {
                        this.runPanelTriggerQueue.Enqueue( mNovelTrigger );

                      // Each queued getPanelSet novel also switches on the surprise marker of the
                      // first quest counter whose quest_type is the mission NPC type.
                      var mQuestCounterList = DatabaseHelper.GetQuestCounterList().ToList();
                      var mQuestCounter = mQuestCounterList.Where( a => a.quest_type == (int)TownNpcType.mission ).FirstOrDefault();

                        if( mQuestCounter != null ) {
                            Debug.LogError( "初回獲得パネルノベル　びっくりマークセット" );
                            TownUIManager.instance._FukidashiRoot.GetComponent<fukidashi_root>().SetSurpriseSwitcher( mQuestCounter.prefab );
                        } else {
                            Debug.LogError( "初回獲得パネルなのにびっくりマークが出なかった" );
                        }

                    }
                }
            }
        }


        if( gotPanelIdsList.Count >= 1 ) {
            var panelTriggers = DatabaseHelper.GetMNovelTriggerByTrigger( NovelTrigger.panelSetGet );

            foreach( var mNovelTrigger in panelTriggers ) {
                foreach( var gotPanelIds in gotPanelIdsList ) {
                    if( gotPanelIds.panel_id == mNovelTrigger.trigger_param_1 ) {
                        bool existsNovel = false;

                        foreach( var tUserNovel in UserDataManager.instance._TUserNovel ) {
                            if( tUserNovel.novel_id == mNovelTrigger.trigger_id ) {
                                existsNovel = true;
                                break;
                            }
                        }

                        if( !existsNovel ) {
                            this.runPanelTriggerQueue.Enqueue( mNovelTrigger );
                        }

                        // Stops at the first got panel id that matches, so a trigger is queued at
                        // most once here even if the reward lists its panel twice.
                        break;
                    }
                }
            }
        }


        if( completePanelSetIdList.Count >= 1 ) {
            var panelTriggers = DatabaseHelper.GetMNovelTriggerByTrigger( NovelTrigger.panelComplete );

            foreach( var mNovelTrigger in panelTriggers ) {
                foreach( var completePanelSetId in completePanelSetIdList ) {
                    if( completePanelSetId == mNovelTrigger.trigger_param_1 ) {
                        if( !UserDataManager.instance._TUserNovel.Any( a => a.novel_id == mNovelTrigger.trigger_id ) ) {
                            this.runPanelTriggerQueue.Enqueue( mNovelTrigger );
                        }
                        // Likewise, a trigger is enqueued at most once even when the same set id
                        // appears more than once.
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets the static trigger before booting, so EndNovel registers this panel novel. With an
    /// empty queue it falls back to NovelCheck, which then runs the first-check callback.
    /// </summary>
    private void CheckPanelMissionRewardNovel() {
        if( this.runPanelTriggerQueue.Count >= 1 ) {
            var runPanelTrigger = this.runPanelTriggerQueue.Dequeue();

            playMNovelTrigger = runPanelTrigger;
            BootNovel( runPanelTrigger,() => {
                NovelCheck();
            } );
        } else {
            NovelCheck();
        }
    }

    /// <summary>
    /// ノベルを起動する
    /// </summary>
    public void BootNovel( MNovelTrigger playMNovelTrigger, System.Action endCallBack = null) {
        // The parameter hides the static playMNovelTrigger, so this method never sets it; the
        // caller must set it for EndNovel to register and clear the trigger. A novel_id with no
        // rows ends in ErrorNovel instead of an empty scene.
        List<MTownNovel> mTownNovelList = DatabaseHelper.GetMTownNovel( playMNovelTrigger.novel_id );

        if( mTownNovelList == null || mTownNovelList.Count == 0 ) {
            ErrorNovel();
            return;
        }

        TownNovelManager.instance.PlayNovel( mTownNovelList,endCallBack );
    }

    /// <summary>
    /// NpcObjectオブジェクトの子削除
    /// </summary>
    private void DeleteNpcObjectChild() {
        // Destroy only takes effect at the end of the frame, so childCount and the child indices
        // stay fixed while this loop walks them.
        for( int i = 0; i < this.townNovelNpcObject.transform.childCount; i++ ) {
            GameObject.Destroy( this.townNovelNpcObject.transform.GetChild( i ).gameObject );
        }
    }
}
