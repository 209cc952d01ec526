// Stand-in for the ScreenshotManager plug-in, which saves the screen into the device's photo
// album. There is no renderer here, so the frame it writes is blank: a plain bitmap file under
// Application.persistentDataPath/albumName/.
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public static class ScreenshotManager
{
    const int Width = 64;
    const int Height = 64;

    /// <summary>Raised with the saved file's path.</summary>
    public static event Action<string> ScreenshotFinishedSaving;

    /// <summary>Waits for the end of the frame, writes it, then raises ScreenshotFinishedSaving when asked to.</summary>
    public static IEnumerator Save(string fileName, string albumName, bool callback)
    {
        yield return new WaitForEndOfFrame();

        string folder = Path.Combine(Application.persistentDataPath, albumName);
        Directory.CreateDirectory(folder);
        string path = Path.Combine(folder, fileName + ".bmp");

        using (var writer = new BinaryWriter(File.Create(path)))
        {
            int pixels = Width * Height * 3;
            writer.Write((byte)'B');
            writer.Write((byte)'M');
            writer.Write(54 + pixels);
            writer.Write(0);
            writer.Write(54);
            writer.Write(40);
            writer.Write(Width);
            writer.Write(Height);
            writer.Write((short)1);
            writer.Write((short)24);
            writer.Write(0);
            writer.Write(pixels);
            writer.Write(new byte[16]);
            writer.Write(new byte[pixels]);
        }

        if (callback && ScreenshotFinishedSaving != null)
        {
            ScreenshotFinishedSaving(path);
        }
    }
}
