/*
 * Builds and runs the LoveLetter confirm dialog. The static factory instantiates the prefab under
 * the LLGame script's object, makes sure it has this component, stores both callbacks, sets the
 * text for the ConfirmType and wires the two buttons. Each button plays its sound, destroys the
 * dialog and then runs its callback if one was given.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The LoveLetter yes/no dialog, made from the scene's confirm prefab under the game root.
/// </summary>
public class LLConfirmController : MonoBehaviour
{
    private Action confirmAction;
    private Action cancelAction;

    public static void CreateWithContentAndAction(ConfirmType confirmType, GameObject prefab, Action confirm, Action cancel)
    {
        GameObject go = Instantiate(prefab, LLGame.GetLLGameScript().transform, false);
        LLConfirmController controller = go.GetComponent<LLConfirmController>();
        if (controller == null)
        {
            controller = go.AddComponent<LLConfirmController>();
        }
        controller.confirmAction = confirm;
        controller.cancelAction = cancel;

        // Any ConfirmType other than Giveup or Return leaves content null.
        string content = null;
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
        LLAudioManager.Instance().PlayExfSound(LLAudioManager.AudioType.popWindowClick);
        // Destroy is deferred to the end of the frame, so the callback below still runs on a live
        // component.
        Destroy(gameObject);
        if (confirmAction != null)
        {
            confirmAction();
        }
    }

    void OnClick_Cancel()
    {
        LLAudioManager.Instance().PlayExfSound(LLAudioManager.AudioType.returnButtonClick);
        Destroy(gameObject);
        if (cancelAction != null)
        {
            cancelAction();
        }
    }
}
