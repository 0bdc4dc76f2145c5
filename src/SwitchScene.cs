/*
 * Two instances of this component split a scene switch, sharing the static fields as state. The
 * instance placed in the switch scene runs beforeLoadAction, spawns a persistent copy carrying the
 * target name, then loads that scene. The copy waits until the switch scene is no longer active,
 * sets up the receive handler and runs completeAction only if the target scene is active, then
 * destroys itself.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Bridge scene between the lobby and a game: runs beforeLoadAction, loads nextSceneName and,
/// once that scene has started, prepares the room message handler for the game and runs
/// completeAction.
/// </summary>
public class SwitchScene : MonoBehaviour
{
    //要加载的场景名
    public static string nextSceneName;
    //加载前调用（设置游戏模式等）
    public static Action beforeLoadAction;
    //加载完成后调用
    public static Action completeAction;

    //不为空时本对象只负责在该场景开始后调用completeAction
    private string loadingSceneName;

    void Start()
    {
        // loadingSceneName is set only on the spawned copy.
        if (loadingSceneName == null)
        {
            StartCoroutine(LoadNextScene());
        }
        else
        {
            StartCoroutine(WaitSceneStarted());
        }
    }

    IEnumerator LoadNextScene()
    {
        // 先显示一帧切换界面
        yield return null;

        // ReturnHall已离开本场景
        if (string.IsNullOrEmpty(nextSceneName))
        {
            yield break;
        }

        if (beforeLoadAction != null)
        {
            Action action = beforeLoadAction;
            // Cleared before the call so the action runs at most once.
            beforeLoadAction = null;
            action();
        }

        // 切换场景后由一个不随场景销毁的空对象调用completeAction
        GameObject waiter = new GameObject("SwitchScene");
        // Lets the waiter survive LoadScene, which destroys this scene's objects.
        DontDestroyOnLoad(waiter);
        // Start runs after this assignment, so the copy takes the waiting branch.
        waiter.AddComponent<SwitchScene>().loadingSceneName = nextSceneName;

        string sceneName = nextSceneName;
        nextSceneName = null;
        SceneManager.LoadScene(sceneName);
    }

    IEnumerator WaitSceneStarted()
    {
        // 至少等一帧，新场景的Start执行之后再调用
        do
        {
            yield return null;
        }
        while (SceneManager.GetActiveScene().name == SceneName.Switch);

        // 场景开始后再创建对应游戏的消息处理（它在场景里找游戏对象）
        if (SceneManager.GetActiveScene().name == loadingSceneName)
        {
            NetManager.Instance().netRecvMsg.Init();
        }

        if (SceneManager.GetActiveScene().name == loadingSceneName && completeAction != null)
        {
            Action action = completeAction;
            completeAction = null;
            action();
        }
        // completeAction is dropped even when a different scene became active.
        completeAction = null;

        Destroy(gameObject);
    }
}
