/// <summary>
/// Data-only BaseModel subclass of three ints: pattern, material_id and num.
/// </summary>
public class BaseMEquipEvolutionMaterial : BaseModel
{
    public int pattern;
    public int material_id;
    public int num;
}
