/*
 * Lets the player pick one photo, loads it as a texture, scales it so its longer side is 200, and
 * hands the result to CreatUpdataAvatar, which opens the change dialog with the configured cost.
 * The picker reply arrives in PickImageCallBack, and a coroutine loads the image either from a
 * file path or from base64 data. An image that loads as 8x8 is rejected with a message instead of
 * being scaled. Subclasses can override CreatUpdataAvatar to use the scaled texture differently.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// 头像更换
/// </summary>
public class ChangeAvatar : MonoBehaviour
{
    protected void ChangeAvatarRequest()
    {
        // The picker opens only when the system config's isOpenGame flag is set; otherwise the
        // request does nothing.
        if(NetManager.Instance().systemConfigData.isOpenGame)
            XLPhotos.showPhotoPicker(new XLPhotos.XLPhotoCallback(PickImageCallBack), 1, 1, 1);
    }

    private void PickImageCallBack(List<XLPhotos.XLPhoto> photos, XLPhotos.Result result)
    {
        if (result == XLPhotos.Result.Success)
        {
            // Only the first selected photo is used; failed or cancelled picks are ignored without
            // a message.
            if (photos != null  && photos.Count >0 )
            {
                XLPhotos.XLPhoto photo = photos[0];
                StartCoroutine(SetPhotos(photo));
            }
            else
            {
                Debug.Log("photos.Count <= 0");
            }
        }
    }

    IEnumerator SetPhotos(XLPhotos.XLPhoto photo)
    {
        // A file path is preferred; base64 data is used only when the path is empty, and if both
        // are empty nothing happens.
        if (!string.IsNullOrEmpty(photo.path))
        {
            Debug.Log("photo.path + " + photo.path);
            WWW www = new WWW("file:///" + photo.path);
            yield return www;

            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.Log(www.error);
                CommonFunc.ShowMessage("图片加载失败，请更换图片~！", 0f, null);
            }
            else
            {
                Texture2D tex = www.texture;
                // An 8x8 texture is treated as an image that could not be read.
                if (tex.width == 8  && tex.height == 8)
                {
                    CommonFunc.ShowMessage("很抱歉图片识别不了，请更换图片~！", 0f, null);
                }
                else
                {
                    ScaleImage(tex);
                }
            }
        }
        else if (!string.IsNullOrEmpty(photo.originBase64))
        {
            Texture2D texture2D2 = Base64ToTexture2d(photo.originBase64);
            if (texture2D2.width == 8 && texture2D2.height == 8)
            {
                CommonFunc.ShowMessage("很抱歉图片识别不了，请更换图片~！", 0f, null);
            }
            else
            {
                ScaleImage(texture2D2);
            }
        }
    }

    Texture2D Base64ToTexture2d(string originBase64)
    {
        // The 128x128 size is a starting value only; LoadImage resizes the texture to match the
        // decoded image.
        Texture2D texture2D1 = new Texture2D(128, 128);
        var convertToByte = System.Convert.FromBase64String(originBase64);
        texture2D1.LoadImage(convertToByte);

        return texture2D1;
    }


    void ScaleImage(Texture2D texture2D)
    {
        if (texture2D != null)
        {
            int width = texture2D.width;
            int height = texture2D.height;
            int otherSize = 200;
            int scaleWidth = 0;
            int scaleheight = 0;

            // Both branches compute the same size: the longer side becomes 200 and the other keeps
            // the aspect ratio with integer division, so small images are enlarged too. Example:
            // 400x300 gives 200x150, and 100x50 gives 200x100.
            if (width <= otherSize && height <= otherSize)
            {
                if (height > width)
                {
                    scaleheight = otherSize;
                    scaleWidth = width * otherSize / height;
                }
                else
                {
                    scaleWidth = otherSize;
                    scaleheight = height * otherSize / width;
                }
            }
            else if (height > width)
            {
                scaleheight = otherSize;
                scaleWidth = width * otherSize / height;
            }
            else
            {
                scaleWidth = otherSize;
                scaleheight = height * otherSize / width;
            }

            Texture2D newTex = TextureUtility.ScaleBilinear(texture2D, scaleWidth, scaleheight);

            CreatUpdataAvatar(newTex);
        }
        else
        {
            Debug.LogError("照片读取异常");
        }
    }

    internal virtual void CreatUpdataAvatar(Texture2D texture2D)
    {
        // The dialog needs the change cost from the system config, so no dialog opens when that
        // config has not been loaded.
        if (NetManager.Instance().systemConfigData != null)
        {
            int cost = NetManager.Instance().systemConfigData.changeIconCost;
            AvatarChangeDlg.CreatAvatarChangeDlg(UIRootManager.Instance.transPopWindow,
                UIRootManager.Instance.prefabAvatarChange, cost, texture2D);
        }
    }
}
