// Stand-in for EasyFontTextMesh (a renderer): a text mesh component that keeps its text and colours and draws nothing; only the members the project calls.
using UnityEngine;

public class EasyFontTextMesh : MonoBehaviour
{
    public string Text { get; set; } = "";
    public Color FontColorTop { get; set; } = Color.white;
    public Color OutlineColor { get; set; } = Color.black;
}
