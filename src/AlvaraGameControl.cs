using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of the game controls that queue server messages and act on them one by one. A subclass
/// acts on a message in ReceiveAMessage and must end every branch in InvokeCompleteMessage, or the
/// queue stops.
/// </summary>
public class AlvaraGameControl : AlvaraBaseControl
{
    [HideInInspector]
    public GameMode mode = GameMode.Guide; //游戏模式

    //界面元素
    public GameObject toast;
    public Transform layer_activeShow;

    //引导
    public GameObject guideView;
    public string[] guideDatas;//引导页数据
    [HideInInspector]
    public int guideIndex = 0;//引导页ID
    [HideInInspector]
    public int guideStep = 0;//引导页步骤

    /// <summary>
    /// False until the table has been drawn from a start or sync message.
    /// </summary>
    [HideInInspector]
    public bool isReady;

    //信息集合
    List<string> messagesHolder = new List<string>();
    bool currentMessageComplete = true;

    Sequence toastSequence;

    /// <summary>
    /// 开始处理一条消息
    /// </summary>
    public virtual void ReceiveAMessage(string message)
    {
    }

    /// <summary>
    /// Seconds a replay waits after a message is done before the next one is played.
    /// </summary>
    public virtual float GetHistoryDuration()
    {
        return 2f;
    }

    /// <summary>
    /// The message is queued. A play loop starts only if none is running.
    /// </summary>
    public void HoldAMessage(string message)
    {
        messagesHolder.Add(message);

        if (currentMessageComplete && messagesHolder.Count == 1)
        {
            StartCoroutine(CompleteAMessage());
        }
    }

    IEnumerator CompleteAMessage()
    {
        if (messagesHolder.Count > 0)
        {
            currentMessageComplete = false;
            string msg = messagesHolder[0];
            messagesHolder.RemoveAt(0);
            ReceiveAMessage(msg);
        }
        yield return new WaitUntil(() => currentMessageComplete);

        if (messagesHolder.Count > 0)
        {
            StartCoroutine(CompleteAMessage());
        }
    }

    /// <summary>
    /// Invoke runs the method by name, so renaming CompleteMessage breaks the queue.
    /// </summary>
    public void InvokeCompleteMessage(float afterTime)
    {
        Invoke("CompleteMessage", afterTime);
    }

    /// <summary>
    /// In a replay the next recorded message is asked for once this one is done.
    /// </summary>
    void CompleteMessage()
    {
        currentMessageComplete = true;
        if (mode == GameMode.History)
        {
            Invoke("RunNextReplayMsg", GetHistoryDuration());
        }
    }

    void RunNextReplayMsg()
    {
        CommonFunc.RunReplayMsg(GetHistoryDuration());
    }

    /// <summary>
    /// Drops the messages not yet played and releases a loop that is waiting.
    /// </summary>
    public void ResetMessagesHolder()
    {
        currentMessageComplete = true;
        messagesHolder = new List<string>();
    }

    public void ShowToast(string msg)
    {
        toast.transform.SetAsLastSibling();
        toast.transform.Find("Text").GetComponent<Text>().text = msg;
        if (toastSequence != null)
        {
            // The previous toast is ended first, so toasts never overlap.
            toastSequence.Complete();
        }
        toast.SetActive(true);
        toast.transform.localScale = Vector3.zero;
        toastSequence = DOTween.Sequence();
        toastSequence.Append(toast.transform.DOScale(Vector3.one, 0.2f));
        toastSequence.AppendInterval(1f);
        toastSequence.onComplete = () => {
            toast.SetActive(false);
        };
    }

    /// <summary>
    /// Screens squarer than the reference match width, narrower ones match height.
    /// </summary>
    public void FitCanvasScaler(CanvasScaler scaler)
    {
        int width = Mathf.Min(Screen.width, Screen.height);
        int height = Mathf.Max(Screen.width, Screen.height);
        if ((float)width / (float)height > (750f / 1334f))
        {
            scaler.matchWidthOrHeight = 1f;
        }
        else
        {
            scaler.matchWidthOrHeight = 0f;
        }
    }

    /// <summary>
    /// The camera keeps the reference width in view: on a screen narrower than width:height the
    /// view is widened by the same ratio.
    /// </summary>
    public void FitMainCameraFieldViewToScreen(int width, int height, float size)
    {
        float referenceRatio = (float)width / (float)height;
        float screenRatio = (float)Mathf.Min(Screen.width, Screen.height) / (float)Mathf.Max(Screen.width, Screen.height);
        float fitSize = size;
        if (screenRatio < referenceRatio)
        {
            fitSize = size * referenceRatio / screenRatio;
        }
        if (MainCamera.orthographic)
        {
            MainCamera.orthographicSize = fitSize;
        }
        else
        {
            MainCamera.fieldOfView = fitSize;
        }
    }

    public void FitSpecialPhonesOfTransform(Transform aimTransform)
    {
        if (CommonFunc.IsiPhoneX())
        {
            aimTransform.localScale *= 0.92f;
        }
    }
}
