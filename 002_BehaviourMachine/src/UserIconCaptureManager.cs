/*
 * Queues portrait-capture requests separately for male and female skeletons and serves at most one
 * request per gender at a time. UpdateRun takes the front request when that gender is ready. Serve
 * marks it busy, dresses the skeleton, waits two frames, renders its camera into a new
 * RenderTexture, hands that texture to the callback and marks it ready again. When a queue is
 * empty, the idle skeleton is reset to the "default" skin on one frame and deactivated on a later
 * one.
 */
using UnityEngine;
using System.Collections.Generic;



public class UserIconCaptureManager : SingletonExecInEditNoLateUpdate<UserIconCaptureManager> {
    public delegate void OnComplete(Texture texture);

    public class Request {
        public bool isMan;
        public string hair;
        public string face;
        public string head;
        public string body;

        public OnComplete onComplete;

        public Request(bool isMan, string aHair, string aFace, string aHead, string aBody, OnComplete onComplete) {
            this.isMan = isMan;
            this.hair = aHair;
            this.face = aFace;
            this.head = aHead;
            this.body = aBody;
            this.onComplete = onComplete;
        }
    }

    public Camera cameraMan;
    public Camera cameraWoman;

    public PlayerSkeletonAtlasChanger skeletonAtlasChangerMan;
    public PlayerSkeletonAtlasChanger skeletonAtlasChangerWoman;

    /// <summary>
    /// These are per-gender busy flags. They are false from Serve until that request's capture
    /// finishes, which blocks further serving for that gender.
    /// </summary>
    bool isReadyMan = true;
    bool isReadyWoman = true;

    List<Request> requestsMan = new List<Request>();
    List<Request> requestsWoman = new List<Request>();

    public Vector2 size = new Vector2(128f, 128f);

    /// <summary>
    /// Both skeletons start inactive. Serve activates one only while dressing it for a capture.
    /// </summary>
    protected override void AwakeRun () {
        base.AwakeRun();
        // 게임오브젝트 꺼둠
        skeletonAtlasChangerMan.gameObject.SetActive(false);
        skeletonAtlasChangerWoman.gameObject.SetActive(false);
    }

    /// <summary>
    /// Resets both queues and flags, dropping any request still pending.
    /// </summary>
    protected override void StartBoth()
    {
        isReadyMan = isReadyWoman = true;
        requestsMan.Clear();
        requestsWoman.Clear();
    }

    /// <summary>
    /// Appends the request to the end of its gender's queue, so requests are served first in, first
    /// out. Nothing happens until a later UpdateRun.
    /// </summary>
    public void RequestCapture (bool isMan, string aHair, string aFace, string aHead, string aBody, OnComplete onComplete) {
        var targetList = isMan ? requestsMan : requestsWoman;
        targetList.Add(new Request(isMan, aHair, aFace, aHead, aBody, onComplete));
    }

    /// <summary>
    /// Clamps each dimension of the texture to at least 1 pixel. For example, a size of (0.5, 200)
    /// gives 1×200. The manager keeps no reference to the texture after the callback.
    /// </summary>
    void Serve (Request request) {
        if (request.isMan) {
            isReadyMan = false;
        }
        else {
            isReadyWoman = false;
        }

        var skeletonAtlasChanger = request.isMan ? skeletonAtlasChangerMan : skeletonAtlasChangerWoman;

        skeletonAtlasChanger.gameObject.SetActive(true);
        // The capture runs only once ChangeAtlas invokes its callback, plus two more frames. The
        // ready flag stays false for that whole time.
        skeletonAtlasChanger.ChangeAtlas(request.isMan, request.hair, request.face, "11100010", request.head, request.body, delegate{
            // 웨폰 변경이 제대로 이뤄지지않음
            // 2 프레임 정도 기다려줌
            this.WaitThenCallbackRoutine(2, delegate {
                // 캡쳐
                var renderTexture = new RenderTexture(Mathf.Max(1, Mathf.FloorToInt(size.x)), Mathf.Max(1, Mathf.FloorToInt(size.y)), 0, RenderTextureFormat.ARGB32);
                var cameraUIPlayerSkeleton = request.isMan ? cameraMan : cameraWoman;
                // Forces a square aspect for the camera, whatever size is set to.
                cameraUIPlayerSkeleton.aspect = 1f;
                cameraUIPlayerSkeleton.targetTexture = renderTexture;
                // Renders immediately into the texture, so the callback receives a finished image.
                cameraUIPlayerSkeleton.Render();

                if (request.onComplete != null) {
                    request.onComplete(renderTexture);
                }

                // Detaches the texture so later renders by this camera no longer draw into it.
                cameraUIPlayerSkeleton.targetTexture = null;

                if (request.isMan) {
                    isReadyMan = true;
                }
                else {
                    isReadyWoman = true;
                }
            });
        });
    }

    protected override void UpdateRun()
    {
        base.UpdateRun();
        if (isReadyMan) {
            if (requestsMan.Count > 0) {
                // serve
                Serve(requestsMan[0]);
                requestsMan.RemoveAt(0);
            }
            else {
                // 비활성화 하기
                if (skeletonAtlasChangerMan.isActiveAndEnabled) {
                    // The skin is reset first, and the object is deactivated only on a later
                    // update, once the name reads "default".
                    if (skeletonAtlasChangerMan.GetComponent<SkeletonRenderer>().skeleton.Skin.Name != "default") {
                        skeletonAtlasChangerMan.GetComponent<SkeletonRenderer>().skeleton.SetSkin("default"); // 이거 없으면 딱 스킨 해제하지 않고 objact 껐다켜면 남아있는 문제
                    }
                    else {
                        skeletonAtlasChangerMan.gameObject.SetActive(false);
                    }
                }
            }
        }

        if (isReadyWoman) {
            if (requestsWoman.Count > 0) {
                // serve
                Serve(requestsWoman[0]);
                requestsWoman.RemoveAt(0);
            }
            else {
                // 비활성화 하기
                if (skeletonAtlasChangerWoman.isActiveAndEnabled) {
                    if (skeletonAtlasChangerWoman.GetComponent<SkeletonRenderer>().skeleton.Skin.Name != "default") {
                        skeletonAtlasChangerWoman.GetComponent<SkeletonRenderer>().skeleton.SetSkin("default"); // 이거 없으면 딱 스킨 해제하지 않고 objact 껐다켜면 남아있는 문제
                    }
                    else {
                        skeletonAtlasChangerWoman.gameObject.SetActive(false);
                    }
                }
            }
        }
    }
}
