/*
 * Turns event dictionaries into share or mail URLs and opens them with Application.OpenURL, and
 * opens two fixed official pages. Each Share or SendMail method checks that the "event" string
 * contains its own event name, then reads its values from the nested "params" dictionary. All
 * state is static, so the methods can be called in any order without an instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class SNSTools
{
    /// <summary>
    /// Nothing is set up here, because every member is static.
    /// </summary>
    public SNSTools()
    {
        
    }
    /// <summary>
    /// The message or link is appended to these prefixes as it is, with no encoding added here.
    /// </summary>
    private static string _lineUrl = "http://line.me/R/msg/text/?";
    private static string _twitterUrl = "https://twitter.com/intent/tweet?text=";
    private static string _facebookUrl = "https://www.facebook.com/sharer/sharer.php?u=";
    
    /// <summary>
    /// These pages are opened as they are, with no parameters.
    /// </summary>
    private static string _officialTwitterUrl = "https://twitter.com/example_official";
    private static string _officialWikiUrl = "http://game.example/mobile/game/tips.html";

    public static void OpenTwitterUrl()
    {
        Application.OpenURL(_officialTwitterUrl);
    }

    public static void OpenWikiUrl()
    {
        Application.OpenURL(_officialWikiUrl);
    }

    public static void ShareToLine(Dictionary<string, object> data)
    {
        // The event match is a substring test, so any event name containing "share_to_line"
        // passes, and a missing "event" key skips the call silently. "params" must exist and hold
        // a Dictionary<string, object>, or the indexer or the cast throws.
        if (data.ContainsKey("event") && CollectionUtils.GetString(data, "event").Contains("share_to_line"))
        {
            Dictionary<string, object> parameters = (Dictionary<string, object>)data["params"];
            string message = CollectionUtils.GetString(parameters, "message");
            Application.OpenURL(_lineUrl + message); 
        }  
    }

    public static void ShareToTwitter(Dictionary<string, object> data)
    {
        if (data.ContainsKey("event") && CollectionUtils.GetString(data, "event").Contains("share_to_twitter"))
        {
            Dictionary<string, object> parameters = (Dictionary<string, object>)data["params"];
            string message = CollectionUtils.GetString(parameters, "message");
            Application.OpenURL(_twitterUrl + message);
        }
    }

    public static void ShareToFacebook(Dictionary<string, object> data)
    {
        if (data.ContainsKey("event") && CollectionUtils.GetString(data, "event").Contains("share_to_facebook"))
        {
            Dictionary<string, object> parameters = (Dictionary<string, object>)data["params"];
            // Facebook shares the "share_link" value rather than a "message".
            string sns_url = CollectionUtils.GetString(parameters, "share_link");
            Application.OpenURL(_facebookUrl + sns_url);
        }
    }

    public static void SendMail(Dictionary<string, object> data)
    {
        if (data.ContainsKey("event") && CollectionUtils.GetString(data, "event").Contains("send_mail"))
        {
            Dictionary<string, object> parameters = (Dictionary<string, object>)data["params"];
            // The recipient stays empty, so the result looks like "mailto:?subject=Hi&body=Text"
            // and the mail app opens with no address filled in.
            string to_adress = string.Empty;
            string subject = CollectionUtils.GetString(parameters, "subject");
            string body = CollectionUtils.GetString(parameters, "body");
            Application.OpenURL("mailto:" + to_adress + "?subject=" + subject + "&body=" + body);
        }
    }
}
