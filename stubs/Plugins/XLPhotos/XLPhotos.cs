// Stand-in for the XLPhotos photo-picker plugin: there is no photo library here, so no photo is picked.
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

    /// <summary>Answers at once with no photo (Cancel).</summary>
    public static void showPhotoPicker(XLPhotoCallback callback, int maxCount, int cropWidth, int cropHeight)
    {
        if (callback != null)
        {
            callback(new List<XLPhoto>(), Result.Cancel);
        }
    }
}
