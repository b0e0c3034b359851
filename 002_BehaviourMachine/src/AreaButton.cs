/*
 * Switches an area button between a highlighted and a dimmed look. Both states first hide the new
 * and complete icons. When a sprite is assigned, they set the sprite name and tween the button's
 * scale over 0.25 seconds, and when a label is assigned they recolour it. Only the highlighted
 * state hands markerPoint to the shared marker's AreaSelectMarker queue.
 */
using UnityEngine;

public class AreaButton : MonoBehaviour
{
    public UISprite sprite;
    public UILabel nameLabel;

    public string onSpriteName;
    public string offSpriteName;
    public GameObject marker;
    public Vector3 markerPoint;

    public string areaId;

    public MQuestArea _Data;

    public GameObject newIcon;
    public GameObject compIcon;
    public GameObject _GoWorldMap;

    public bool isActive = true;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ChangeActive(bool value)
    {
        newIcon.SetActive(false);
        compIcon.SetActive(false);

        if (value)
        {
            if (sprite)
            {
                sprite.spriteName = onSpriteName;

                // The highlighted button tweens to scale 1.0, against 0.8 in the dimmed branch, so
                // the selected area is drawn larger.
                iTween.ScaleTo(this.gameObject, iTween.Hash("x", 1.0f, "y", 1.0f, "time", 0.25f));

                // This sits inside the sprite check, so a button without a sprite never moves the
                // marker.
                marker.GetComponent<AreaSelectMarker>().AddMove(markerPoint);
            }
            if (nameLabel)
            {
                nameLabel.color = Color.white;
            }


        }
        else
        {
            if (sprite)
            {
                sprite.spriteName = offSpriteName;

                iTween.ScaleTo(this.gameObject, iTween.Hash("x", 0.8f, "y", 0.8f, "time", 0.25f));
            }

            if (nameLabel)
            {
                nameLabel.color = Color.gray;
            }

        }
        sprite.MarkAsChanged();
    }

    public void OnClick()
    {
          
    }
}
