/// <summary>
/// Fills a mission description panel with the quest name, up to three start conditions, one mission
/// condition, up to four clear conditions and the story text.
/// </summary>
public class parts_mission_description : UIParts2
{
	public void SetDescriotionLabel( string questName, string[] questStartCondition, string mittionStartCondition, string[] clearCondition, string questStory  )
	{
		_UILabelDic[ "lbl_quest_name" ].text = questName;

		// All start rows are hidden first, so a shorter array than the previous call leaves no
		// stale rows. For example, two conditions show rows 01 and 02 while row 03 stays hidden.
		_UILabelDic[ "lbl_start_01" ].gameObject.SetActive( false );
		_UILabelDic[ "lbl_start_02" ].gameObject.SetActive( false );
		_UILabelDic[ "lbl_start_03" ].gameObject.SetActive( false );

		// The row object that is shown and the label that receives the text are separate entries.
		// Entries past the third fall to the default case and are not displayed. The array must
		// not be null, since its Length is read.
		for( int i = 0; i < questStartCondition.Length; i++ )
		{
			switch( i ) 
			{
			case 0:
				_UILabelDic[ "lbl_start_01" ].gameObject.SetActive( true );
				_UILabelDic[ "lbl_Start_Condition_01" ].text = questStartCondition[ i ];
				break;
			case 1:
				_UILabelDic[ "lbl_start_02" ].gameObject.SetActive( true );
				_UILabelDic[ "lbl_Start_Condition_02" ].text = questStartCondition[ i ];
				break;
			case 2:
				_UILabelDic[ "lbl_start_03" ].gameObject.SetActive( true );
				_UILabelDic[ "lbl_Start_Condition_03" ].text = questStartCondition[ i ];
				break;
			default:
				break;
			}
		}


		// The mission condition has a single label that is never hidden, so it is always set, even
		// to an empty string.
		_UILabelDic[ "lbl_Mission_Condition_01" ].text = mittionStartCondition;




		// The same hide-then-show pattern applies to clear conditions, with four rows. Any fifth
		// or later entry is dropped by the default case.
		_UILabelDic[ "clear_ten_01" ].gameObject.SetActive( false );
		_UILabelDic[ "clear_ten_02" ].gameObject.SetActive( false );
		_UILabelDic[ "clear_ten_03" ].gameObject.SetActive( false );
		_UILabelDic[ "clear_ten_04" ].gameObject.SetActive( false );

		for( int i = 0; i < clearCondition.Length; i++ )
		{
			switch( i ) 
			{
			case 0:
				_UILabelDic[ "clear_ten_01" ].gameObject.SetActive( true );
				_UILabelDic[ "lbl_Clear_Condition_01" ].text = clearCondition[ i ];
				break;
			case 1:
				_UILabelDic[ "clear_ten_02" ].gameObject.SetActive( true );
				_UILabelDic[ "lbl_Clear_Condition_02" ].text = clearCondition[ i ];
				break;
			case 2:
				_UILabelDic[ "clear_ten_03" ].gameObject.SetActive( true );
				_UILabelDic[ "lbl_Clear_Condition_03" ].text = clearCondition[ i ];
				break;
			case 3:
				_UILabelDic[ "clear_ten_04" ].gameObject.SetActive( true );
				_UILabelDic[ "lbl_Clear_Condition_04" ].text = clearCondition[ i ];
				break;
			default:
				break;
			}
		}

		_UILabelDic[ "lbl_quest_story" ].text = questStory;
	}
}
