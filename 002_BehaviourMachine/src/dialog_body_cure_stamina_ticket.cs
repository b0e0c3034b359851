/// <summary>
/// A dialog body part whose SetBody method does no work.
/// </summary>
public class dialog_body_cure_stamina_ticket : UIParts2
{
	public void SetBody()
	{
	}
}
