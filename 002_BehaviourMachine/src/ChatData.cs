/*
 * Holds one chat log entry as a value struct with sender, recipient, party-invite name, read flag
 * and Unix creation time, plus a serializable user record.
 */
using System;
using UnityEngine;

public struct ChatLogData
{
    public int id;
    public string message;

    public int to_user_id;
    public string to_user_name;

    public int from_user_id;
    public string from_user_name;
    public string from_user_ico;

    public string invite_party_name;

    public int is_read;

    public Int32 create_unix_time;

    /// <summary>
    /// An entry is valid only when message is non-null, so a default-constructed struct reads as
    /// invalid.
    /// </summary>
    public bool isValid
    {
        get
        {
            return message != null;
        }
    }
}

[Serializable]
public class UniqueUser
{
    public int userid;
    public string name;
    public Int32 create_unix_time;
    public UniqueUser(){}
};
