/// <summary>
/// Data-only BaseModel subclass holding a speech string with id, min_lv and max_lv ints.
/// </summary>
public class BaseMExerciseSpeech : BaseModel
{
    public int id;
    public string speech;
    public int min_lv;
    public int max_lv;
}
