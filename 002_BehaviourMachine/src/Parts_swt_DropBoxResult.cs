/*
 * Shows a normal or rare drop box and plays a change effect chosen by the stored KakuhenState.
 * SetKakuhenState sets that state before PlayKakuhenAnimation reads it.
 */
using UnityEngine;

public class Parts_swt_DropBoxResult : MonoBehaviour
{
    public GameObject normalDropBox;
    public GameObject rareDropBox;
    public GameObject chengeFX_NR;
    public GameObject chengeFX_RR;

	public KakuhenState kakuhenState;

	// Use this for initialization
	private void Start ()
    {
        SetAllDisable();
	}

    public void SetNormalDropBox()
    {
        normalDropBox.SetActive(true);
        rareDropBox.SetActive(false);
    }
    
    public void SetRareDropBox()
    {
        normalDropBox.SetActive(false);
        rareDropBox.SetActive(true);
    }
    
    public void SetAllDisable()
    {
        normalDropBox.SetActive(false);
        rareDropBox.SetActive(false);

        // Tutorial users keep the change effects in their current state; only the boxes are
        // hidden.
        if (UserDataManagerBase.t_user.isTutorialUser)
        {
            return;
        }

        chengeFX_NR.SetActive(false);
        chengeFX_RR.SetActive(false);
    }

	public void SetKakuhenState(KakuhenState kakuhenState)
	{
		this.kakuhenState = kakuhenState;
	}

	public void PlayKakuhenAnimation()
	{
		switch(kakuhenState)
		{
			case KakuhenState.none:
				break;

			// NR shows its effect and passes SetRareDropBox to WaitThenCallbackRoutine with a 0.5
			// s delay. RR only shows its effect and leaves the boxes as they are.
			case KakuhenState.NR:
				chengeFX_NR.SetActive(true);
				CoroutineExtensions.WaitThenCallbackRoutine(this, 0.5f, SetRareDropBox);
				break;

			case KakuhenState.RR:
				chengeFX_RR.SetActive(true);
				break;
		}
	}
}
