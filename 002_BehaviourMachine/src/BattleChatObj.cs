/*
 * A single pooled speech bubble tied to a player through linkUI. ActiveChat and ActiveHelp set the
 * target and the bubble type, reset the offset, start a 3-second timer and fade in. When the timer
 * ends, FadeOut runs and then deactivates the object, which makes it free again for
 * BattleChatManager. For other players, ChangeChatPos runs at the end of every frame: it keeps the
 * bubble's horizontal offset inside the camera bounds and picks an edge sprite from how far
 * off-screen the player is. Update hides the bubble as soon as its linked target becomes inactive.
 */
using UnityEngine;
using System.Collections;

public class BattleChatObj : MonoBehaviour
{
    public GameObject chatObj;
    public UILabel chatLabel;
    public SwitcherRoot chatEdgeSR;
    public SwitcherRoot helpEdgeSR;
    public SwitcherRoot chatTypeSR;
    public LinkUIToWorld linkUI;

    [HideInInspector]
    public PlayerCharacter curPlayer;
    public UIPanel panel;

    /// <summary>
    /// The default offset from the linked player, in world units: 0.28 to the left and 3.8 up.
    /// </summary>
    Vector2 offset = new Vector2(-0.28f, 3.8f);

    /// <summary>
    /// Margin used by ChangeChatPos to keep the bubble inside the camera edges. It is set in Start
    /// to 1.5.
    /// </summary>
    private float chatSpriteWidth;

    private enum PlayerPosType
    {
        none,
        onScreen,
        onScreenLeft,
        onScreenRight,
        offScreenRight,
        offScreenLeft,
        offScreenMostLeft
    }

    /// <summary>
    /// The last position class from ChangeChatPos, which ActivateEdge reads. It is reset to none on
    /// every enable.
    /// </summary>
    private PlayerPosType pPosType;


    void Start()
    {
        chatSpriteWidth = 1.5f;
    }

    void Update()
    {
        // Deactivating this object also stops every coroutine running on it, including the endless
        // ChangeChatPos loop.
        if (!linkUI._TraLinkWorldTarget.gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }
    }

    void OnEnable()
    {
        pPosType = PlayerPosType.none;
    }

    IEnumerator FadeIn()
    {
        // Alpha rises in steps of 0.5 every 0.1 s. From 0 that takes two steps (0.5, then 1.0),
        // about 0.2 s.
        while (panel.alpha < 1)
        {
            panel.alpha += 0.5f;
            yield return new WaitForSeconds(0.1f);
        }
    }

    IEnumerator FadeOut()
    {
        while (panel.alpha > 0)
        {
            panel.alpha -= 0.5f;
            yield return new WaitForSeconds(0.1f);
        }
        // Once inactive, the bubble is picked again by BattleChatManager.GetChatObj as a free
        // bubble.
        gameObject.SetActive(false);
    }

    public void ActiveChat(string text, PlayerCharacter player)
    {
		StopCoroutine("FadeOut");
        // The bubble starts fully transparent, so FadeIn always ramps up from zero.
        panel.alpha = 0;

        curPlayer = player;
        linkUI._TraLinkWorldTarget = curPlayer.transform;
        player._CurrentChatLink = linkUI;
        
        chatLabel.text = text; 

        chatTypeSR.Activate("Chat");
        chatEdgeSR.Activate("center");

        // The offset is reset because ChangeChatPos may have shifted it while this bubble served
        // another player.
        DefChatObjPosition();

        // The local player's bubble keeps the fixed offset. Only other players' bubbles are kept
        // on screen.
        if (player.isMe)
        {
            StartCoroutine(WaitMyPlayerEndChat());
        }
        else
        {
            StartCoroutine(WaitOtherPlayerEndChat());
        }

        StartCoroutine(FadeIn());
    }

    public void ActiveHelp(PlayerCharacter player)
    {

        StopCoroutine("FadeOut");
        panel.alpha = 0;

        curPlayer = player;
        linkUI._TraLinkWorldTarget = curPlayer.transform;
        player._CurrentChatLink = linkUI;
 
        // The help path leaves chatLabel unchanged and switches only the type and the help edge.
        chatTypeSR.Activate("Help");
        helpEdgeSR.Activate("center");

        DefChatObjPosition();

        if (player.isMe)
        {
            StartCoroutine(WaitMyPlayerEndChat());
        }
        else
        {
            StartCoroutine(WaitOtherPlayerEndChat());
        }

        StartCoroutine(FadeIn());
    }

    void DefChatObjPosition()
    {
        linkUI._V2WorldOffset.x = offset.x;
        linkUI._V2WorldOffset.y = offset.y;
    }

    IEnumerator WaitMyPlayerEndChat()
    {
        // none makes ActivateEdge choose "center".
        pPosType = PlayerPosType.none;
        yield return new WaitForSeconds(3f);
        StartCoroutine(FadeOut());
    }

    IEnumerator WaitOtherPlayerEndChat()
    {
        // ChangeChatPos never ends on its own. It stops only when the object is deactivated.
        StartCoroutine(ChangeChatPos());
        yield return new WaitForSeconds(3f);
        StartCoroutine(FadeOut());
    }

    IEnumerator ChangeChatPos()
    {
        if (curPlayer == null)
        {
            yield return null;
        }
        float Left = 0;
        float Right = 0;
        var endOfFrame = new WaitForEndOfFrame();
        while(true) {
            yield return endOfFrame;
            {
                Left = CameraController.instance._Left;
                Right = CameraController.instance._Right;


                var playerX = curPlayer.transform.position.x;
                // Example: Left = 0 and player x = 1.0. The offset is 0 - 1 + 1.5 = 0.5, so the
                // bubble sits at Left + 1.5. The player is not left of Left + 0.7, so the class is
                // onScreen. At x = 0.5 the class is offScreenLeft, and at x = -3 it is
                // offScreenMostLeft.
                if (playerX < Left + chatSpriteWidth)
                {
                    linkUI._V2WorldOffset.x = Left - curPlayer.transform.position.x + chatSpriteWidth;

                    if (Left - 2f > playerX)
                    {
                        pPosType = PlayerPosType.offScreenMostLeft;
                    }
                    else if (Left + 0.7f > playerX)
                    {
                        pPosType = PlayerPosType.offScreenLeft;
                    }
                    else
                    {
                        pPosType = PlayerPosType.onScreen;
                    }

                }
                else if (playerX > Right - chatSpriteWidth)
                {
                    // This mirrors the left side: the bubble is pinned at Right - 1.5. The class
                    // is offScreenRight only once the player is past Right.
                    linkUI._V2WorldOffset.x = Right - curPlayer.transform.position.x - chatSpriteWidth;
                    if (Right < playerX)
                    {
                        pPosType = PlayerPosType.offScreenRight;
                    }
                    else
                    {
                        pPosType = PlayerPosType.onScreenRight;
                    }

                }
                else
                {
                    DefChatObjPosition();
                    pPosType = PlayerPosType.onScreen;

                }

                // When chatObj is active, the chat edge switcher gets the new state; otherwise the
                // help edge switcher does.
                if (chatObj.activeSelf)
                {
                    ActivateEdge(chatEdgeSR);
                }
                else
                {
                    ActivateEdge(helpEdgeSR);
                }
            }
        }
    }

    /// <summary>
    /// Maps pPosType to a named switcher state. none, onScreen and any other value show "center".
    /// </summary>
    void ActivateEdge(SwitcherRoot root)
    {
        switch (pPosType)
        {
            case PlayerPosType.onScreenLeft:
                root.Activate("whenLeft");
                break;
            case PlayerPosType.onScreenRight:
                root.Activate("whenRight");
                break;
            case PlayerPosType.offScreenRight:
                root.Activate("right");
                break;
            case PlayerPosType.offScreenLeft:
                root.Activate("left");
                break;
            case PlayerPosType.offScreenMostLeft:
                root.Activate("mostLeft");
                break;
            case PlayerPosType.none:
            case PlayerPosType.onScreen:
            default:
                root.Activate("center");
                break;
        }
    }
}
