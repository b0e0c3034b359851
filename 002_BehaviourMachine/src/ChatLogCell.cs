/*
 * Copies message and color into the label once on Awake and again whenever Reflesh is called.
 */
using UnityEngine;

public class ChatLogCell : MonoBehaviour
{
    public UILabel label;
    public string message;
    public Color color;

    void Start()
    {

    }

    void Awake()
    {
        Reflesh();
    }
    void Update()
    {

    }

    public void Reflesh()
    {
        if (label)
        {
            label.text = message;
            label.color = color;
        }
    }
}
