/*
 * Holds references to a URL-change panel and label, plus a visibility flag that Awake resets to
 * false.
 */
using UnityEngine;

public class UrlChange : MonoBehaviour
{
    [SerializeField]
    private UIPanel panel_url_change;

    [SerializeField]
    private UILabel label_url_set;

    private bool url_panel_visible;

    private void Awake()
    {
        this.url_panel_visible = false;
    }

    public void OnUrlBtnPressed()
    {
    }

    public void OpenUrlChangePanel()
    {
    }

    public void ChangeURLLabel()
    {
    }
}
