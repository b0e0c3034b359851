/*
 * Drives a town NPC that reacts when the local player walks close: it plays a near animation,
 * optionally a voice, and then a looping idle. StartRun sets depth from height and attaches a
 * CheckInCamera, whose events turn the skeleton animation object on and off with camera
 * visibility. UpdateRun checks distance each frame and uses nearByPlayer so the reaction fires
 * only on entering the range. While the town tutorial has the NPC disabled, UpdateRun skips all of
 * this.
 */
using UnityEngine;


public class NpcCharacter : CharacterComponent
{
    const float _FukidashiRange = 7.0f;

    public Transform _TraFukidashi;

    public float closeReactionRange = 3.0f;

    public string idleMotionName;

    public string nearMotionName;

    public int voiceInfoId;

    public int voiceIndex;

    public string aniClipNameNear = "near";

    public string aniClipNameTalk = "talk";

    public string aniClipNameIdle = "idle";


    private float runningTime = 0;

    /// <summary>
    /// Starts true, so a player who is already in range at start triggers nothing until they leave
    /// and come back.
    /// </summary>
    private bool nearByPlayer = true;

    public TownNpcType townNpcType;

    protected override void StartRun()
    {
        base.StartRun();
        // Copies y into z so depth follows height. sanitizedPosition subtracts z from y again when
        // distances are measured.
        transform.SetPositionZ(transform.position.y);
        var tmpCic = gameObject.AddComponent<CheckInCamera>();
        tmpCic._OnInCameraEvents += OnInCamera;
        tmpCic._OnOutCameraEvents += OnOutCamera;
        runningTime = 0;
        nearByPlayer = true;
    }

    protected override void OnInCamera()
    {
        if ( !skeletonAnimation.gameObject.activeSelf )
            skeletonAnimation.gameObject.SetActive( true );
    }
	
    protected override void OnOutCamera()
    {
        if ( skeletonAnimation.gameObject.activeSelf )
            skeletonAnimation.gameObject.SetActive( false );
    }

    // Update is called once per frame
    protected override void UpdateRun () {
        base.UpdateRun();
        if(TutorialManager.IsTutorial() == true && SceneManager._isTownScene == true)
        {           
            if(SingletonMonoBehaviour< TutorialTownUIManager >.instance.NPCEnableCheck() == false)
            {
                if(_TraFukidashi != null)
                {
                    _TraFukidashi.gameObject.SetActive( false );
                }

                // Returning here also skips the runningTime increment, so the half-second delay
                // does not count down while the NPC is disabled.
                return;
            }
        }

        if ( runningTime > 0.5f ) {
            if ( IsPlayerNear( closeReactionRange ) ) {
                if ( !nearByPlayer ) {
                    string nearAnimationName = string.IsNullOrEmpty(nearMotionName) ? aniClipNameNear : nearMotionName;
                    if ( GetComponent<Animation>()[nearAnimationName] )
                    {
                        if (!GetComponent<Animation>().IsPlaying(nearAnimationName))
                        {                            
                            // The voice plays only when a voice id is set and no town UI body is
                            // open. The animation plays either way.
                            if (voiceInfoId > 0 && SingletonMonoBehaviour<TownUIManager>.instance._UIBodyCur == null)
                                SingletonMonoBehaviour<SoundManager>.instance.PlayVoice(voiceInfoId, voiceIndex);

                            GetComponent<Animation>().Play(nearAnimationName);
                            string idleAnimationName = string.IsNullOrEmpty(idleMotionName) ? aniClipNameIdle : idleMotionName;
                            if (GetComponent<Animation>()[idleAnimationName])
                            {
                                GetComponent<Animation>()[idleAnimationName].wrapMode = WrapMode.Loop;
                                // The idle clip is queued to loop after the near clip, so the NPC
                                // returns to idle without further calls.
                                GetComponent<Animation>().PlayQueued(idleAnimationName);
                            }
                        }
                    }
                    else {
                        Debug.LogError( "not found sync animclip : " + nearAnimationName );
                    }
                    // Set even when the clip is missing, so the error is logged once per approach
                    // rather than every frame.
                    nearByPlayer = true;
                }
            }
            else {
                nearByPlayer = false;
            }
        }
        runningTime += Time.deltaTime;
    }

    /// <summary>
    /// Subtracts z from y, so (1, 4, 3) becomes (1, 1, 3).
    /// </summary>
    static Vector3 sanitizedPosition( Vector3 src )
    {
        return new Vector3( src.x, src.y - src.z, src.z );
    }

    bool IsPlayerNear( float range )
    {
        return PlayerCharacter.LocalPlayer && Vector3.Distance( sanitizedPosition( transform.position ), sanitizedPosition( PlayerCharacter.LocalPlayer.transform.position ) ) < range;
    }

    /// <summary>
    /// Draws the bubble range in the current gizmo color and the reaction range in cyan, then sets
    /// the color back to white.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere( transform.position, _FukidashiRange );
        Gizmos.color = Color.cyan;
        Gizmos.DrawWireSphere( transform.position, closeReactionRange );
        Gizmos.color = Color.white;
    }
}
