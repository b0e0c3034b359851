/// <summary>
/// Data-only BaseModel subclass. Flags such as is_ranking and stamina_flag are typed int, not bool.
/// The images sit in nine separate string fields, image_1 to image_9, not in an array.
/// </summary>
public class BaseMEventInfo : BaseModel
{
    public int id;
    public int category;
    public string name;
    public string description;
    public int term_id;
    public int event_medal_id;
    public int point_shop_flag;
    public int point_shop_id;
    public string point_shop_name;
    public int is_ranking;
    public string ranking_name;
    public int stamina_flag;
    public int stamina_item_id;
    public int max_stamina;
    public int stamina_recover_rate;
    public int gacha_id;
    public string gacha_image;
    public string image_1;
    public string image_2;
    public string image_3;
    public string image_4;
    public string image_5;
    public string image_6;
    public string image_7;
    public string image_8;
    public string image_9;
    public string help_url;
}
