/*
 * Shows a number of up to three digits as rolling columns, with one UIGrid for each place. Each
 * column holds three labels: index 1 is the current digit, index 0 the next digit up and index 2
 * the next digit down, wrapping between 9 and 0. SetNum fills those labels and numList, which
 * holds the digits starting from the ones place. MovePlusCount or MoveMinusCount then set a flag
 * for each column from numList, and MoveRotation tweens the flagged grids 48 units down in local y
 * to count up, or up to count down. SetNum must run before either move call, because both read
 * numList.
 */
using UnityEngine;

public class PanelCountClip : UIParts2
{
    //値
	//########################
    
    private int[] numList;

    //############################
	
	//lbl001が動いているフラグ
    private bool lbl001AnimationFlag = false;
    //lbl002が動いているフラグ
    private bool lbl002AnimationFlag = false;
    //lbl003が動いているフラグ
    private bool lbl003AnimationFlag = false;

	
    //周回UI格納
	private UIGrid[] gridRound = new UIGrid[3];
    // １の位
    private UILabel[] lbl001 = new UILabel[3];
    // １０の位
    private UILabel[] lbl010 = new UILabel[3];
    // 1００の位
    private UILabel[] lbl100 = new UILabel[3];

    //クリップのイージングの種類
    private LeanTweenType counterTweenType = LeanTweenType.easeOutElastic;

    //時間
    private float tweenAnimationTime = 2.0f;

    /// <summary>
    /// The grids are looked up and hidden on wake, so that a later SetNum can show only the columns
    /// the number needs.
    /// </summary>
    protected override void AwakeRun()
	{
        base.AwakeRun();
		GetUIComponent();
    }



	/// <summary>
    /// 値を設定する
	/// </summary>
	public void SetNum( int num )
    {
        SetActiveGridAround(num);
    }

	/// <summary>
	/// プラス演出　０〜９・０９・９、９９のパターンを認識し、表示
	/// </summary>
	public void MovePlusCount()
    {
			// Counting up always moves the ones column. A 9 in the ones place carries into tens,
			// and 9 in both ones and tens carries into hundreds. Example: 9 flags ones and tens,
			// so the columns show 0 and the preset 1, which reads 10; 99 moves all three columns
			// to read 100.
			switch(numList.Length)
			{
				case 1:
					lbl001AnimationFlag = true;

					// ９だった場合は
                    if (numList[0] == 9)
                    {
                        lbl002AnimationFlag = true;
                    }
					break;
					
				case 2:
					lbl001AnimationFlag = true;

					// ９だった場合は
                    if (numList[0] == 9)
                    {
                        lbl002AnimationFlag = true;
                    }
					// 一と十の位が９だった場合は
                    if (numList[0] == 9 && numList[1] == 9)
                    {
                        lbl003AnimationFlag = true;
                    }
					break;

				case 3:
					lbl001AnimationFlag = true;
					
					// 一の位が９だった場合は
                    if (numList[0] == 9)
                    {
                        lbl002AnimationFlag = true;
                    }
					// 一と十の位が９だった場合は
                    if (numList[0] == 9 && numList[1] == 9)
                    {
                        lbl003AnimationFlag = true;
                    }
					break;
					
				default:
					break;
			}

        MoveRotation(true);
    }
    
	
	/// <summary>
	/// マイナス演出　０　又は　０〜６　で動作を変更　（０〜６は0001m等）
	/// </summary>
	public void MoveMinusCount()
    {
            // Counting down is animated only for a single nonzero digit, for example 4 rolling to
            // 3; 0 or any number with more than one digit sets no flag.
            switch(numList.Length)
            {
                case 1:
                    if (numList[0] != 0)
                    {
                        lbl001AnimationFlag = true;
                    }
                    break;
                    
                default:
                    break;
            }

        MoveRotation(false);
    }



	/// <summary>
	/// 回転アニメーション呼び出し
	/// </summary>
	private void MoveRotation( bool plusFlag )
    {

		if( plusFlag )
		{
	        // Only these three carry patterns are animated, and any other flag combination moves
	        // nothing. Each grid moves 48 units, one label step, over tweenAnimationTime with
	        // elastic easing.
	        if (lbl001AnimationFlag && !lbl002AnimationFlag && !lbl003AnimationFlag)
	        {
	            // １の位のみ　９以外
	            LeanTween.moveLocalY(gridRound[0].gameObject, -48.0f, tweenAnimationTime).setEase(counterTweenType);
	        }
	        else if (lbl001AnimationFlag && lbl002AnimationFlag && !lbl003AnimationFlag)
	        {
	            // １０の位まで　９以外
	            LeanTween.moveLocalY(gridRound[0].gameObject, -48.0f, tweenAnimationTime).setEase(counterTweenType);
	            LeanTween.moveLocalY(gridRound[1].gameObject, -48.0f, tweenAnimationTime).setEase(counterTweenType);
	        }
	        else if (lbl001AnimationFlag && lbl002AnimationFlag && lbl003AnimationFlag)
	        {
	            // １００の位まで　９以外
	            LeanTween.moveLocalY(gridRound[0].gameObject, -48.0f, tweenAnimationTime).setEase(counterTweenType);
	            LeanTween.moveLocalY(gridRound[1].gameObject, -48.0f, tweenAnimationTime).setEase(counterTweenType);
	            LeanTween.moveLocalY(gridRound[2].gameObject, -48.0f, tweenAnimationTime).setEase(counterTweenType);
	        }
        }
        else
        {
            // Counting down only ever moves the ones column.
            if (lbl001AnimationFlag && !lbl002AnimationFlag && !lbl003AnimationFlag)
            {
                LeanTween.moveLocalY(gridRound[0].gameObject, 48.0f, tweenAnimationTime).setEase(counterTweenType);
            }
        }
    }




	//#####################################

	
    /// <summary>
    /// 必要なUICompoを取得
    /// </summary>
	private void GetUIComponent()
    {
		gridRound[0] = _UIGridDic["grid_Round_001"];
		gridRound[1] = _UIGridDic["grid_Round_010"];
		gridRound[2] = _UIGridDic["grid_Round_100"];
        lbl001[0] = _UILabelDic["lbl_001"];
        lbl001[1] = _UILabelDic["lbl_002"];
        lbl001[2] = _UILabelDic["lbl_003"];
        lbl010[0] = _UILabelDic["lbl_011"];
        lbl010[1] = _UILabelDic["lbl_012"];
        lbl010[2] = _UILabelDic["lbl_013"];
        lbl100[0] = _UILabelDic["lbl_101"];
        lbl100[1] = _UILabelDic["lbl_102"];
        lbl100[2] = _UILabelDic["lbl_103"];

		// All columns start hidden; SetActiveGridAround shows the ones each number needs.
		for (int i = 0; i < gridRound.Length; i++)
		{
			gridRound[i].gameObject.SetActive(false);
		}
	}



    /// <summary>
    /// 周の値を取得して、周の配列に応じて[0]から[2]のUIの表示非表示を切替、文字形を更新
    /// </summary>
    private void SetActiveGridAround( int num )
    {
		// 数字の配列を作る
		if( num >= 0 && num <10 )
		{
			// 一桁
			numList = new int[1];

            // One digit: the ones and tens columns are shown, but the tens column's current label
            // is hidden, so only the ones digit is visible. The tens up label is preset to 1 so
            // that a carry from 9 reads 10. Example: 9 gives ones labels 0, 9, 8.
            for (int i = 0; i < 2; i++)
            {
                gridRound[i].gameObject.SetActive(true);
            }
            lbl001[0].text = GetNextNum(num, true).ToString();
            lbl001[1].text = num.ToString();
            numList[0] = num;
            lbl001[2].text = GetNextNum(num, false).ToString();

            lbl010[1].gameObject.SetActive(false);
            lbl010[0].text = "1";
            lbl010[2].text = "9";
		}
        else if (num >= 10 && num < 100)
        {
            // 二桁
            numList = new int[2];
            // Two digits: all three columns are shown, the hundreds current label is hidden and
            // its up label is preset to 1, so 99 can roll to 100. numList[1] is the tens digit,
            // read back from its label.
            for (int i = 0; i < 3; i++)
            {
                gridRound[i].gameObject.SetActive(true);
            }
            lbl001[0].text = GetNextNum(num % 10, true).ToString();
            lbl001[1].text = num.ToString().Substring(1, 1);
            numList[0] = num % 10;
            lbl001[2].text = GetNextNum(num % 10, false).ToString();

            lbl010[0].text = GetNextNum(StringExtention.ToInt(num.ToString().Substring(0, 1)), true).ToString();
            lbl010[1].text = num.ToString().Substring(0, 1);
            numList[1] = StringExtention.ToInt(lbl010[1].text);
            lbl010[2].text = GetNextNum(StringExtention.ToInt(num.ToString().Substring(0, 1)), false).ToString();

            lbl100[1].gameObject.SetActive(false);
            lbl100[0].text = "1";
            lbl100[2].text = "9";
        }
        else if (num >= 100 && num < 1000)
        {
            // 三桁
            numList = new int[3];
            // Three digits: each place takes its digit from the number's string, with the hundreds
            // digit at string index 0 stored in numList[2]. A value outside 0 to 999 matches no
            // branch and leaves the labels, grids and numList as they were.
            for (int i = 0; i < 3; i++)
            {
                gridRound[i].gameObject.SetActive(true);
            }
            lbl001[0].text = GetNextNum(num % 10, true).ToString();
            lbl001[1].text = num.ToString().Substring(2, 1);
            numList[0] = StringExtention.ToInt(lbl001[1].text);
            lbl001[2].text = GetNextNum(num % 10, false).ToString();

            lbl010[0].text = GetNextNum(StringExtention.ToInt(num.ToString().Substring(1, 1)), true).ToString();
            lbl010[1].text = num.ToString().Substring(1, 1);
            numList[1] = StringExtention.ToInt(lbl010[1].text);
            lbl010[2].text = GetNextNum(StringExtention.ToInt(num.ToString().Substring(1, 1)), false).ToString();

            lbl100[0].text = GetNextNum(StringExtention.ToInt(num.ToString().Substring(0, 1)), true).ToString();
            lbl100[1].text = num.ToString().Substring(0, 1);
            numList[2] = StringExtention.ToInt(lbl100[1].text);
            lbl100[2].text = GetNextNum(StringExtention.ToInt(num.ToString().Substring(0, 1)), false).ToString();
        }
    }
    


    //############################



    /// <summary>
    /// 下のgridRoundの各数値から、次の数字を検索して送る関数
	/// plusFlagがtrueなら＋　falseなら－
    /// </summary>
    private int GetNextNum( int week, bool plusFlag )
    {
		

		// Moves a digit one step with wraparound: counting up, 9 becomes 0; counting down, 0
		// becomes 9; otherwise it goes up or down by 1.
		int nextNum = week;
		
		
		if(plusFlag)
		{
			if( nextNum == 9 )
			{
				nextNum = 0;
			}
			else
			{
				nextNum ++;
			}
		}
		else
		{
			if( nextNum == 0 )
			{
				nextNum = 9;
			}
			else
			{
				nextNum --;
			}
	
		}
		
		

		return nextNum;
    }
    
}
