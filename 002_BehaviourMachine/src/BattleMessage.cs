using UnityEngine;

/// <summary>
/// Holds the label that shows a battle message.
/// </summary>
public class BattleMessage : MonoBehaviour
{
    [SerializeField]
    private UILabel lbl_Message;

    public void SetLabel(string text)
    {
        lbl_Message.text = text;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {


    }

}
