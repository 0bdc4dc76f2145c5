// Stand-in for the GCloud Voice SDK (Tencent GVoice, gcloud_voice): the entry point that hands out the app's voice engine.
using UnityEngine;

namespace gcloud_voice
{
    public class GCloudVoice
    {
        private static IGCloudVoice engine;
        // the engine lives as long as the app: a restarted app (its objects gone) gets a new one
        private static GameObject owner;

        public static IGCloudVoice GetEngine()
        {
            if (engine == null || owner == null)
            {
                engine = new IGCloudVoice();
                owner = new GameObject("GCloudVoice");
                Object.DontDestroyOnLoad(owner);
            }
            return engine;
        }
    }
}
