// Stand-in for the GCloud Voice SDK (Tencent GVoice, gcloud_voice): keeps the engine state (app info, mode, room, mic, speaker); no audio.
namespace gcloud_voice
{
    public enum GCloudVoiceMode
    {
        RealTime = 0,
        Messages = 1,
        RSTT = 3
    }
}
