/*
 * Each time it is enabled, fills the assigned UITexture with the background that TownUIManager
 * returns for the "BG_GatyaCharge" key.
 */
using UnityEngine;

public class AutoSetGachaBG : MonoBehaviour
{
  public UITexture    texture;

  void OnEnable()
  {
    if ( texture != null )
    {
      Texture tex =  TownUIManager.GetBackGroundTexture("BG_GatyaCharge");
      
      texture.mainTexture = tex;
    }
  }
}
