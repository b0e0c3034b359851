// Stand-in for Photon PUN 1's lag-simulation panel (outside code): it keeps its window settings and draws nothing; only the members the project calls.
using UnityEngine;

public class PhotonLagSimulationGui : MonoBehaviour
{
    public Rect WindowRect = new Rect(0, 100, 120, 100);
    public int WindowId = 101;
    public bool Visible = true;
}
