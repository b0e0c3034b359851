/*
 * Serializable novel-line row that adds an end flag and a constructor filling thirteen inherited
 * fields in one call.
 */
using System;
using UnityEngine;

[Serializable]
public class MTownNovel : BaseMTownNovel
{
	/// <summary>
	/// Starts false, and neither constructor changes it.
	/// </summary>
	public bool	novelEndFlag	= false;

	public MTownNovel()
	{
	}

	/// <summary>
	/// Copies each argument into the same-named field with no checks, so null strings are stored as
	/// given.
	/// </summary>
	public MTownNovel(
		int novel_id ,
		int speech_turn ,
		int npc_number ,
		string npc_texture_name ,
		string npc_name ,
		int position ,
		int move_transition ,
		float move_transition_time ,
		int emotion ,
		int fukidashi_form ,
		string effect ,
		string se ,
		string speech
		)
	{
		this.novel_id = novel_id ;
		this.speech_turn = speech_turn ;
		this.npc_number = npc_number ;
		this.npc_texture_name = npc_texture_name ;
		this.npc_name = npc_name ;
		this.position = position ;
		this.move_transition = move_transition ;
		this.move_transition_time = move_transition_time ;
		this.emotion = emotion ;
		this.fukidashi_form = fukidashi_form ;
		this.effect = effect ;
		this.se = se ;
		this.speech = speech ;
	}
}
