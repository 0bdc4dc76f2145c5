// Stand-in for the MobLink deep-link SDK (Mob.com, com.moblink.unity3d): records the scene asked for; no link service here, so no mob id is made.
using UnityEngine;

namespace com.moblink.unity3d
{
    public class MobLink
    {
        public delegate void GetMobIdHandler(string mobid, string errorInfo);

        private static MobLinkScene lastScene;

        /// <summary>Records the scene and answers with no mob id and the reason.</summary>
        public static void getMobId(MobLinkScene scene, GetMobIdHandler handler)
        {
            lastScene = scene;
            Debug.Log("[MobLink] getMobId " + (scene == null ? "" : scene.path) + ": not available here");
            if (handler != null)
            {
                handler(null, "MobLink is not available here");
            }
        }
    }
}
