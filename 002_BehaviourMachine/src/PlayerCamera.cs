/*
 * Follows the object tagged "Player" in x and y, then clamps the position so the view edges read
 * from CameraController stay inside worldRect. On an axis where the view is at least as large as
 * worldRect, it centres at 0 instead. After OnQuestFinished, it shifts 4.5 units right after
 * clamping.
 */
using UnityEngine;

public class PlayerCamera : SingletonMonoBehaviour<PlayerCamera>
{
    GameObject _player;
    GameObject _background;

    public Rect worldRect;
    public Rect movableRect;

    public bool questFinished;

    void Start()
    {
    }

    void Update()
    {
        if (_player == null)
        {
            // The lookup repeats each frame until a tagged object exists. The camera does not move
            // on those frames.
            _player = GameObject.FindWithTag("Player");
            return;
        }

        transform.SetPositionXY(_player.transform.position);

        float left = CameraController.gWorldCornerLeft;
        float right = CameraController.gWorldCornerRight;
        float bottom = CameraController.gWorldCornerBottom;
        float top = CameraController.gWorldCornerTop;
        float width = Mathf.Abs(left - right);
        float height = Mathf.Abs(bottom - top);

        // 가로 보정
        if (width < worldRect.width)
        {
            // Re-centres so the view edge sits on the rect edge. For example, a width of 10 with
            // xMin -20 gives x = 5 + (-20) = -15.
            if (left < worldRect.xMin)
            {
                transform.SetPositionX(width / 2 + worldRect.xMin);
            }
            else if (right > worldRect.xMax)
            {
                transform.SetPositionX(worldRect.xMax - width / 2);
            }
        }
        else
        {
            transform.SetPositionX(0);
        }

        // 세로 보정
        if (height < worldRect.height)
        {
            // Applies the same edge rule as the horizontal axis, using half the view height.
            if (bottom < worldRect.yMin)
                transform.SetPositionY(height / 2 + worldRect.yMin);
            else if (top > worldRect.yMax)
                transform.SetPositionY(worldRect.yMax - height / 2);
        }
        else
        {
            transform.SetPositionY(0);
        }

        // Applied after the clamp, so it can push the view past worldRect.xMax.
        if (questFinished)
            transform.AddPositionX(4.5f);
    }

    public void OnQuestFinished()
    {
        questFinished = true;
    }
}
