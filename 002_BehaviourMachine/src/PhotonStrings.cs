/*
 * Holds one float constant: a 15-second connect timeout.
 */
using UnityEngine;

public class PhotonStrings {
    public const float CONNECT_TIMEOUT_SEC = 15f;
}
