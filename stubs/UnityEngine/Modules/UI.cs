// Stand-in for Unity's UI package (UnityEngine.UI): the one widget the project names holds its text; nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = string.Empty;
    }
}
