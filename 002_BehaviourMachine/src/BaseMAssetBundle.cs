/// <summary>
/// Data-only BaseModel subclass of three int fields and one bundle_category string.
/// </summary>
public class BaseMAssetBundle : BaseModel
{
    public int id;
    public int type_id;
    public int type_param;
    public string bundle_category;
}
