/*
 * Moves this object to follow a bound player every frame. BindToPlayer sets the player and a
 * stacking index, and RemoveBind clears both so that Update stops moving it.
 */
using UnityEngine;

namespace Bricks
{
    public class BrakeControl : MonoBehaviour
    {
        public AlvaraAudioPlayer audioPlayer; // 音频播放器引用
        public GameObject dish;
        public BrakeBean brakeBean;

        private GameObject player;
        private int index;

        public void Update()
        {
            if (player != null)
            {
                // The offset is 0.2 behind the player and 0.3 + 0.025 × index above, so index 2
                // sits 0.35 up.
                transform.position = player.transform.position - player.transform.forward * 0.2f + player.transform.up * 0.3f + player.transform.up * 0.025f * index;
            }
        }

        public void BindToPlayer(GameObject thePlayer, int theIndex)
        {
            this.player = thePlayer;
            this.index = theIndex;
        }

        public void RemoveBind()
        {
            this.player = null;
            this.index = 0;
        }
    }
}
