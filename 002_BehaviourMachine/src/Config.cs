/*
 * Loads key=value lines from a text file into buff and reads them back as strings or ints. An
 * absent key returns -1 or an empty string.
 */
using System.IO;     
using System.Text;     
using System.Collections.Generic;





public class Config
{
    public Dictionary<string, string> buff = new Dictionary<string, string>();
    public Config(string filename = null)
    {
        if (File.Exists(filename))
        {
            StreamReader sr = new StreamReader(filename, Encoding.Default);
            while (sr.Peek() >= 0)
            {
                string line = sr.ReadLine();
                if (line != string.Empty)
                {
                    string[] split = line.Split(new char[] { '=' });
                    // Lines starting with # are skipped, as are lines without exactly one "=", so
                    // "a=b=c" is dropped. Nothing is trimmed, and a later duplicate key replaces
                    // the earlier one.
                    if ((line.Substring(0, 1) != "#") && split.Length == 2)
                        buff[split[0]] = split[1];
                }
            }
            sr.Close();
        }
    }

    public int GetInt(string keyname)
    {
        if (buff.ContainsKey(keyname))
        {
            return buff[keyname].ToInt();
        }
        return -1;
    }

    public string GetString(string keyname)
    {
        if (buff.ContainsKey(keyname))
        {
            return buff[keyname];
        }
        return string.Empty;
    }
}
