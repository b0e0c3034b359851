// Stand-in for the free-disk-space plug-in (CheckDriveSpace): answers from System.IO.DriveInfo.
using System;
using System.Collections.Generic;
using System.IO;

public class CheckDriveSpace
{
    /// <summary>Free bytes on the drive that holds the path (the mount with the longest matching root); 0 when none does.</summary>
    public static long getAvailableSpaceInBytes(string path)
    {
        string full = Path.GetFullPath(string.IsNullOrEmpty(path) ? "." : path);
        DriveInfo best = null;
        foreach (DriveInfo drive in getDrives())
        {
            string root = drive.RootDirectory.FullName;
            if (full.StartsWith(root, StringComparison.Ordinal) && (best == null || root.Length > best.RootDirectory.FullName.Length))
                best = drive;
        }
        try { return best == null ? 0 : best.AvailableFreeSpace; }
        catch (IOException) { return 0; }
        catch (UnauthorizedAccessException) { return 0; }
    }

    /// <summary>The drives that are ready to be read.</summary>
    public static IEnumerable<DriveInfo> getDrives()
    {
        foreach (DriveInfo drive in DriveInfo.GetDrives())
        {
            bool ready;
            try { ready = drive.IsReady; } catch (Exception) { ready = false; }
            if (ready) yield return drive;
        }
    }
}
