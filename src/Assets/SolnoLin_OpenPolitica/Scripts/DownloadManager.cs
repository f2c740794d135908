using System.IO;
using UnityEngine;

/// <summary>Writes files for the player to take away, under the data folder's Screenshots.</summary>
public class DownloadManager
{
    public static readonly DownloadManager Inst = new DownloadManager();

    public void SavePNG(string fileName, Texture2D texture)
    {
        string folder = Path.Combine(Application.persistentDataPath, "Screenshots");
        Directory.CreateDirectory(folder);
        // A file of the same name is overwritten; CreateDirectory does nothing if the folder
        // already exists.
        File.WriteAllBytes(Path.Combine(folder, fileName), texture.EncodeToPNG());
    }
}
