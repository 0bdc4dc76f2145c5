// Stand-in for the SuperScrollView list widget (Asset Store, with the app's drag hooks): items are made for every index by the list's callback; no layout or scrolling is computed.
namespace SuperScrollView
{
    /// <summary>Optional settings of InitListView; the defaults are used.</summary>
    public class LoopListViewInitParam
    {
    }
}
