/// <summary>
/// Thin wrapper that finds its parts_user_info_detail child in AwakeRun and forwards SetUserInfo to
/// it.
/// </summary>
public class dialog_body_user_info_detail : UIParts2 {

	public parts_user_info_detail _PartsUserInfoDetail;

	protected override void AwakeRun() {
		base.AwakeRun();
		this._PartsUserInfoDetail = this.GetParts<parts_user_info_detail>( "parts_user_info_detail" );
	}
	
	public void SetUserInfo( PublicUserData userInfo ) {
		this._PartsUserInfoDetail.SetUserInfo(userInfo);
	}
}
