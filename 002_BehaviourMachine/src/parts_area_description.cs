/// <summary>
/// Shows an area's name, location name and story text, hiding the location name when questFlag is
/// true and showing it otherwise.
/// </summary>
public class parts_area_description : UIParts2 {

    public void SetDescriotionLabel(string areaName, string locationName, string about, bool questFlag)
    {
        _UILabelDic["lbl_area_name"].text = areaName;
        _UILabelDic["lbl_location_name"].text = locationName;
        _UILabelDic["lbl_story"].text = about;
        if (questFlag)
        {
            _UILabelDic["lbl_location_name"].gameObject.SetActive(false);
        }
        else
        {
            _UILabelDic["lbl_location_name"].gameObject.SetActive(true);
        }
    }
}
