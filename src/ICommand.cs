//可撤销的操作
public interface ICommand
{
    void Execute();
    /// <summary>
    /// Meant to reverse whatever Execute did on the same instance.
    /// </summary>
    void Undo();
}
