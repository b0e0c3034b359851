/*
 * Shows one user material in a selection list: its icon, the selected count against the owned
 * count, and a selection order badge. SetData must run before SetCountNum, because the count text
 * reads _UserMaterial.num. A count of zero or less clears the selection, and IsSelected reflects
 * that.
 */
using UnityEngine;

public class MaterialCell : MonoBehaviour
{
    public GameObject _SelectedObj;
    public GameObject _SelectOrderObj;
    public UITexture _MaterialImage;
    public UILabel _NumLbl;
    public UILabel _SelectOrderLbl;

    public TUserMaterial _UserMaterial;
    public int _CurrentSelectedNum;
    public bool isEnable = true;
    /// <summary>
    /// True only for a positive count set through SetCountNum.
    /// </summary>
    public bool IsSelected{
        get{
            return _CurrentSelectedNum > 0;
        }
    }
    void Awake()
    {
        // Every marker starts hidden and appears only through the setter calls below.
        _SelectedObj.SetActive( false );
        _SelectOrderObj.SetActive( false );
        _NumLbl.enabled = false;
    }

    public void SelectStateActivity( bool select)
    {
        // A disabled cell never shows the selected marker, whatever select asks for.
        if (!isEnable)
        {
            _SelectedObj.SetActive(false);
        }
        else
        {
            _SelectedObj.SetActive(select);
        }
    }

    public void SetData( TUserMaterial data ){

        _UserMaterial = data;

        if( _MaterialImage != null )
        {
            _MaterialImage.gameObject.SetActive( true );
            _MaterialImage.mainTexture = data.LoadIconImage128();
        }
    }

    public void SetCountNum(int num){

        if( num > 0 ){
            _NumLbl.enabled = true;
            // With num 3 and 10 owned, the text is "[fb9f27]3[-] / X 10", and the colour tag
            // applies only to the selected count.
            _NumLbl.text = string.Format("[fb9f27]{0}[-] / X {1}",num,_UserMaterial.num);

            _CurrentSelectedNum = num;
        }else{
            _NumLbl.enabled = false;
            _CurrentSelectedNum = 0;
        }
    }

    public void SetSelectOrderNum(int num){

        // Zero or a negative order hides the badge rather than showing a number.
        if( num > 0)
        {
            _SelectOrderObj.SetActive( true );
            _SelectOrderLbl.text = num.ToString();
        }else
        {
            _SelectOrderObj.SetActive( false );
        }
    }
}
