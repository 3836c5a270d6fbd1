/*
 * Unpacks a zip archive with DotNetZip on a worker thread. unZipFile builds an instance holding
 * the paths, alias and callback and starts the thread. The worker checks that every entry resolves
 * inside the export folder, then extracts all entries, overwriting existing files. Success or
 * failure, with the alias, is sent back to the Unity main thread through the dispatcher.
 */
using System;
using System.IO;
using Ionic.Zip;
using UnityEngine;
using UnityThreading;

public class UnZip
{
    public delegate void CallbackUnpackCompleted(bool isCompleted, string alias);
    public event CallbackUnpackCompleted callbackUnpackCompleted;

    /// <summary>
    /// Written on the worker thread and read later by the dispatched callback.
    /// </summary>
    private bool isCompleted;
    private string exportLocation = string.Empty;
    private string zipFilePath = string.Empty;
    private string alias = string.Empty;

    UnityThreading.ActionThread thread;

    public UnZip(string zipFilePath, string exportLocation, string alias, CallbackUnpackCompleted callbackUnpackCompleted)
    {
        this.exportLocation = exportLocation;
        this.zipFilePath = zipFilePath;
        this.alias = alias;
        this.callbackUnpackCompleted += callbackUnpackCompleted;
    }

    public static void unZipFile(string zipFilePath, string exportLocation, string alias, CallbackUnpackCompleted callbackUnpackCompleted)
    {
        UnZip unZip = new UnZip(zipFilePath, exportLocation, alias, callbackUnpackCompleted);
        unZip.RunUnzipInBackground();
    }

    private void RunUnzipInBackground()
    {
        thread = UnityThreadHelper.CreateThread(UnZipFile);
    }

    private void UnZipFile(UnityThreading.ActionThread thread)
    {
        try
        {
            using (ZipFile zip = ZipFile.Read(zipFilePath))
            {
                // Made absolute so entry paths can be compared against it as plain strings; an
                // empty location stands for the current directory.
                string basePath = Path.GetFullPath(string.IsNullOrEmpty(exportLocation) ? "." : exportLocation);
                // Every entry is checked before anything is extracted, so one bad entry aborts the
                // whole archive.
                foreach (ZipEntry entry in zip)
                {
                    if (!IsInsideFolder(basePath, entry.FileName))
                    {
                        throw new IOException("Zip entry path is outside the export folder: " + entry.FileName);
                    }
                }
                zip.ExtractAll(exportLocation, ExtractExistingFileAction.OverwriteSilently);
            }
            isCompleted = true;
        }
        catch (Exception)
        {
            isCompleted = false;
        }

        unpackCompleted();
    }

    /// <summary>
    /// With base /data/out, "a/b.txt" resolves to /data/out/a/b.txt and passes, while "../x.txt"
    /// resolves to /data/x.txt and fails; the added separator stops /data/outside from matching,
    /// and the ordinal comparison is case-sensitive.
    /// </summary>
    private static bool IsInsideFolder(string basePath, string entryName)
    {
        string trimmedBase = basePath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        string root = trimmedBase + Path.DirectorySeparatorChar;
        string fullPath = Path.GetFullPath(Path.Combine(basePath, entryName));
        return fullPath.StartsWith(root, StringComparison.Ordinal)
            || fullPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) == trimmedBase;
    }

    private void unpackCompleted()
    {
        if (callbackUnpackCompleted != null)
        {
            // Dispatched so the callback runs on the main thread, where Unity APIs can be used.
            UnityThreadHelper.Dispatcher.Dispatch(() => { callbackUnpackCompleted(isCompleted, alias); });
        }
    }

    private void ResetcallbackUnpackCompleted()
    {
        callbackUnpackCompleted = null;
    }
}
