/*
 * List part whose UpdateListSub adds no elements, so a refresh only empties the scroll.
 */
using UnityEngine;

public class parts_chat_message_list : parts_list_base {

	public override void UpdateListSub(){
	}
}
