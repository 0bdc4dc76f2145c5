using UnityEngine;

/// <summary>
/// 命令管理器。
/// </summary>
public class MrJack_CommandManager
{
    /// <summary>
    /// 命令管理器一次只能保存一个可撤销消息。
    /// </summary>
    private ICommand lastCommand;
     
    /// <summary>
    /// 执行一个命令并且保存以便撤销。
    /// </summary>
    /// <param name="c"></param>
    public void ExecuteCommand(ICommand c)
    {
        c.Execute();
        lastCommand = c;
    }

    /// <summary>
    /// 检查是否能够撤销。
    /// 只有这个返回true的类才可以调用Undo
    /// </summary>
    /// <returns></returns>
    public bool IsUndoAvailable()
    {
        return lastCommand != null;
    }

    /// <summary>
    /// 撤销。
    /// </summary>
    public void Undo()
    {
        if (lastCommand != null)
        {
            lastCommand.Undo();
            // Cleared so that a second Undo does nothing.
            lastCommand = null; 
        }
    }
     
  }
