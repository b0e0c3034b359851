/// <summary>
/// The error of a server request.
/// </summary>
public class ApiError
{
}
