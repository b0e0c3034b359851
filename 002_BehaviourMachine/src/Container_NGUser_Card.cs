/*
 * One row in the blocked-user list. SetData fills in the row, and its button removes that user and
 * then the row.
 */
using UnityEngine;


public class Container_NGUser_Card : MonoBehaviour
{
    public UIButton _btn;
    public UILabel _label;

    public int user_id;
    public string user_name = string.Empty;


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnEnable()
    {
        _btn.SetOnClick(OnClickBtn, false, false);
    }
    void OnClickBtn()
    {
        NgUser.DleteUser(user_id);
        // Detaching first takes the row out of its parent at once, before Destroy removes it at
        // frame end. The dirty flag then tells the list panel to refresh.
        gameObject.transform.parent = null;
        Destroy(gameObject);
        panel_ng_user_list.Instance.dirty = true;
    }


    public void SetData(int userid, string user_name)
    {
        user_id = userid;
        _label.text = user_name;
    }
}
