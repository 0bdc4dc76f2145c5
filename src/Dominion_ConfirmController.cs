/*
 * Builds a yes/no dialog from a prefab under the scene's Canvas, sets its question from the
 * ConfirmType and wires its two buttons; confirm closes the dialog and runs the stored callback,
 * cancel only closes it, and both play the button sound first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Dominion yes/no dialog, made from the scene's confirm prefab under the Canvas.
/// </summary>
public class Dominion_ConfirmController : MonoBehaviour
{
    private Action confirmAction;

    public static void CreateWithContentAndAction(ConfirmType confirmType, GameObject prefab, Action confirm)
    {
        // GameObject.Find returns null when no active object named Canvas exists, and this line
        // then throws; false keeps the prefab's local layout rather than its world position.
        GameObject go = Instantiate(prefab, GameObject.Find("Canvas").transform, false);
        Dominion_ConfirmController controller = go.GetComponent<Dominion_ConfirmController>();
        if (controller == null)
        {
            controller = go.AddComponent<Dominion_ConfirmController>();
        }
        controller.confirmAction = confirm;

        string content = null;
        // ConfirmType values other than Giveup and Return leave content null.
        switch (confirmType)
        {
            case ConfirmType.Giveup:
                content = "确定要认输吗？";
                break;
            case ConfirmType.Return:
                content = "确定要退出吗？";
                break;
        }
        go.transform.Find("Content").GetComponent<Text>().text = content;
        go.transform.Find("ButtonConfirm").GetComponent<Button>().onClick.AddListener(controller.OnClick_Confirm);
        go.transform.Find("ButtonCancel").GetComponent<Button>().onClick.AddListener(controller.OnClick_Cancel);
    }

    void OnClick_Confirm()
    {
        Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.commonButton);
        // Unity destroys the object at the end of the frame, so the callback below still runs on
        // this live component.
        Destroy(gameObject);
        if (confirmAction != null)
        {
            confirmAction();
        }
    }

    void OnClick_Cancel()
    {
        Dominion_AudioManager.Instance().PlayExfSound(Dominion_AudioManager.AudioType.commonButton);
        Destroy(gameObject);
    }
}
