/*
 * Holds a chat label reference and has no behaviour of its own.
 */
using UnityEngine;

public class SetChat : MonoBehaviour
{
    public UILabel chatLabel;
}
