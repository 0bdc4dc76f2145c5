// Stand-in for the MobLink deep-link SDK (Mob.com, com.moblink.unity3d): a place in the app that a link opens.
using System.Collections;

namespace com.moblink.unity3d
{
    /// <summary>A place in the app that a link opens: a path and its parameters.</summary>
    public class MobLinkScene
    {
        public string path;
        public Hashtable customParams;

        public MobLinkScene(string path, Hashtable customParams)
        {
            this.path = path;
            this.customParams = customParams;
        }
    }
}
