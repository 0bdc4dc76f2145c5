// Stand-in for the MobLink deep-link SDK (Mob.com, com.moblink.unity3d): keeps each scene asked for under a mob id of its own; no link is published from here.
using System.Collections.Generic;
using UnityEngine;

namespace com.moblink.unity3d
{
    public class MobLink
    {
        public delegate void GetMobIdHandler(string mobid, string errorInfo);

        /// <summary>The scenes that ids were made for, by mob id.</summary>
        public static readonly Dictionary<string, MobLinkScene> Scenes = new Dictionary<string, MobLinkScene>();

        /// <summary>Keeps the scene under a new mob id and answers with it.</summary>
        public static void getMobId(MobLinkScene scene, GetMobIdHandler handler)
        {
            string mobid = "m" + (Scenes.Count + 1).ToString("x6");
            Scenes[mobid] = scene;
            Debug.Log("[MobLink] getMobId " + (scene == null ? "" : scene.path) + ": " + mobid);
            if (handler != null)
            {
                handler(mobid, null);
            }
        }
    }
}
