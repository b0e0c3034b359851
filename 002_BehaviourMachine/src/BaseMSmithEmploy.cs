 /// <summary>
 /// Plain data row pairing a persons count with a commodity_num value.
 /// </summary>
 public class BaseMSmithEmploy : BaseModel {

	/** 人数	 */
	public int persons;

	/** 消費ダイヤ	 */
	public int commodity_num;
}
