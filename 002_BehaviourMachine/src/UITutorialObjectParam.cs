/*
 * Component that holds one public flag, _InOutFade, which defaults to true.
 */
using UnityEngine;

public class UITutorialObjectParam : MonoBehaviour
{
	public bool _InOutFade = true;
}
