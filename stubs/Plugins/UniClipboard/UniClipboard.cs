// Stand-in for UniClipboard (outside code): the device clipboard, kept in memory; only the members the project calls.
using UnityEngine;

public static class UniClipboard
{
    public static string value { get; set; } = "";

    static UniClipboard()
    {
        PlayerLoop.OnReset += () => value = "";
    }
}
