// Stand-in for the XLPhotos photo-picker plugin: there is no photo library here; the picked photo is the image file named by
// the XLPHOTOS_PHOTO environment variable (or photoPath), and with none the picker answers Cancel.
using System;
using System.Collections.Generic;

public class XLPhotos
{
    public enum Result
    {
        Success,
        Cancel
    }

    /// <summary>A picked photo: its file path, or its data as base64.</summary>
    public class XLPhoto
    {
        public string path;
        public string originBase64;
    }

    public delegate void XLPhotoCallback(List<XLPhoto> photos, Result result);

    /// <summary>The file the user picks from the library.</summary>
    public static string photoPath = Environment.GetEnvironmentVariable("XLPHOTOS_PHOTO");

    /// <summary>Answers at once: the chosen file, or Cancel with no photo when none is chosen.</summary>
    public static void showPhotoPicker(XLPhotoCallback callback, int maxCount, int cropWidth, int cropHeight)
    {
        if (callback == null)
        {
            return;
        }
        if (string.IsNullOrEmpty(photoPath))
        {
            callback(new List<XLPhoto>(), Result.Cancel);
            return;
        }
        callback(new List<XLPhoto> { new XLPhoto { path = photoPath } }, Result.Success);
    }
}
