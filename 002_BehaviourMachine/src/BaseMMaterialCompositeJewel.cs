/// <summary>
/// Data-only BaseModel subclass of four ints: base_materila_id, material_id, num and gold.
/// </summary>
public class BaseMMaterialCompositeJewel : BaseModel
{
    public int base_materila_id;
    public int material_id;
    public int num;
    public int gold;
}
