/*
 * A UIParts2 part whose StartRun override and Update method both have empty bodies.
 */
using UnityEngine;


/**
	parts_message_left
*/
public class parts_message_left
	: UIParts2 {
	
	/** コンストラクタ */
	public parts_message_left(){}

	
	/** override Start */
	protected override void StartRun () {
	}


	private void Update()
	{
	}

}
