/// <summary>
/// Data-only BaseModel subclass of seven ints and seven strings. Its texts are split across
/// box_msg, ui_info, ui_detail, msg_1, msg_2, dialog_msg_1 and dialog_msg_2.
/// </summary>
public class BaseMPanel : BaseModel
{
    public int id;
    public int panel_set_id;
    public int position;
    public int reward_id;
    public string box_msg;
    public string ui_info;
    public string ui_detail;
    public int clear_type;
    public int clear_sub_type;
    public int clear_param;
    public string msg_1;
    public string msg_2;
    public string dialog_msg_1;
    public string dialog_msg_2;
}
