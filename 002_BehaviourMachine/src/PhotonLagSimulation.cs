/*
 * Shows the inherited lag simulation window only in development builds, with window id 101 at a
 * fixed rectangle; every other build hides it.
 */
using UnityEngine;

public class PhotonLagSimulation : PhotonLagSimulationGui
{
    void OnEnable()
    {
        this.Visible = false;
        if(BuildEnvironment.isDevelopBuild){
            this.Visible = true;
            this.WindowId = 101;
            this.WindowRect = new Rect(400, 100, 120, 250);
        }
    }

}
