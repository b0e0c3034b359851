/// <summary>
/// An empty UIBody subclass that adds no members or behaviour of its own.
/// </summary>
public class Body_CharamakeTop : UIBody
{

}
