/*
 * Tracks the Photon connection state through the connect and disconnect callbacks. Setting
 * _DebDisconnect true forces one disconnect on the next Update, and the flag then clears itself.
 */
using UnityEngine;

public class PhotonStatus : SingletonPhotonMonoBehaviour<PhotonStatus>
{
    public bool _IsConnected = false;
    public bool _DebDisconnect = false;
    
    void OnConnectedToPhoton()
    {
        _IsConnected = true;
    }
    
    void OnDisconnectedFromPhoton()
    {
        _IsConnected = false;
    }
    
    protected override void Update ()
    {
        if (_DebDisconnect)
        {
            PhotonNetwork.Disconnect();
            _DebDisconnect = false;
        }
    }
}
