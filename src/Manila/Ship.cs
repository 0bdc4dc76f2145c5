/*
  船类：
 */

using UnityEngine;
using DG.Tweening;

namespace Manila
{
    /// <summary>
    /// A ship piece that moves along a 13-step lane and then into a free port or wreck slot,
    /// lighting the lane cell it stops on. Awake finds 17 lane markers and six port and wreck spots
    /// by scene path. currentChannel, isArrivedPort and portIndex carry state between moves. Tweens
    /// run only while MNL_MainGame.gameScenceFine is true; otherwise the state still changes but
    /// the ship stays where it is. Arrival raises onArrivedPortEvent or onArrivedWreckEvent.
    /// </summary>
    public class Ship : MonoBehaviour
    {
        /// <summary>
        /// The ports array holds ports A–C at 0–2 and wrecks A–C at 3–5. Markers 0–13 form the
        /// lane, and 14–16 are the entries to ports A, B and C.
        /// </summary>
        public const int PORT_LENGTH = 3;
        public const int WRECK_LENGTH = 3;
        public const int CHANNEL_LENGTH = 13;

        public int id;
        /// <summary>
        /// Captured in Awake and put back by ResetShip.
        /// </summary>
        private Vector3 initPosition = new Vector3(0, 0, 0);
        private Quaternion initRotation = new Quaternion(0, 0, 0, 0);
        private GameObject[] channels;
        private Port[] ports;

        //港口消息广播
        public delegate void EventHandler(Ship self);
        /// <summary>
        /// onArrivedPort and onArrivedWreck invoke these without a null check, so a handler must be
        /// attached before the ship arrives, or a NullReferenceException is thrown.
        /// </summary>
        public event EventHandler onArrivedPortEvent;
        public event EventHandler onArrivedWreckEvent;

        private Goods goods;

        private int currentChannel;
        private int portIndex;

        private bool isMoveComplete = false;
        private bool isArrivedPort = false;
        private bool isPirateRobbery = false;

        private PanelPutPartnerToShip panelPutPartnerToship;

        public void Init(PanelPutPartnerToShip panelPutPartnerToship)
        {
            this.panelPutPartnerToship = panelPutPartnerToship;
        }

        void Awake()
        {
            // 13 + 4 gives the 17 markers channel0 to channel16. A marker that isn't found stays
            // null, and SetChannelLight skips nulls.
            channels = new GameObject[13 + 4];
            for (int i = 0; i < channels.Length; i++)
            {
                channels[i] = GameObject.Find("/Game/Channel/channel" + i);
            }

            ports = new Port[PORT_LENGTH + WRECK_LENGTH];
            ports[0] = GameObject.Find("/Game/SeaPort/portA").GetComponent<Port>();
            ports[1] = GameObject.Find("/Game/SeaPort/portB").GetComponent<Port>();
            ports[2] = GameObject.Find("/Game/SeaPort/portC").GetComponent<Port>();
            ports[3] = GameObject.Find("/Game/Wreck/wreckA").GetComponent<Port>();
            ports[4] = GameObject.Find("/Game/Wreck/wreckB").GetComponent<Port>();
            ports[5] = GameObject.Find("/Game/Wreck/wreckC").GetComponent<Port>();

            initRotation = transform.rotation;
            initPosition = transform.position;

            // Clicks on the ship stay off until SetStayOnShipEnable(true); the object must have a
            // BoxCollider2D.
            SetStayOnShipEnable(false);
        }

        public void DoKill()
        {
            // Passing false stops tweens where they are instead of jumping them to their end. The
            // port sequence is killed too and then forgotten.
            transform.DOKill(false);
            if (seq != null)
            {
                seq.Kill(false);
                seq = null;
            }

            StopSound();
        }

        public void ResetShip()
        {
            // Tweens are killed first, so a running move can't overwrite the restored position and
            // rotation.
            this.DoKill();

            transform.rotation = initRotation;
            transform.position = initPosition;

            currentChannel = 0;
            portIndex = 0;

            isMoveComplete = false;
            isArrivedPort = false;
            isPirateRobbery = false;

            if (goods != null)
            {
                // The goods are only hidden, not detached; CarryGoods shows them again.
                goods.gameObject.SetActive(false);
            }

            if (channels != null)
            {
                // The loop covers 0 to 13 inclusive, so every lane light goes off; entry markers
                // 14–16 are left alone.
                for (int i = 0; i <= Ship.CHANNEL_LENGTH; i++)
                {
                    SetChannelLight(i, false);
                }
            }
        }

        /// <summary>
        /// From channel 10, a move of 5 gives 15, which is above 13, so the ship goes to a port,
        /// and currentChannel becomes 15. From 8, a move of 5 gives 13, which stays on the lane.
        /// The return value is isArrivedPort, which stays true after any arrival until ResetShip.
        /// </summary>
        public bool nextMove(int num)
        {
            SetChannelLight(currentChannel, false);
            isMoveComplete = false;
            int next = currentChannel + num;
            if (next > CHANNEL_LENGTH)
            {
                moveToPort();
            }
            else
            {
                moveToChannel(next);
            }
            currentChannel = next;

            return isArrivedPort;
        }

        /// <summary>
        /// 触发ship.onArrivedPortEvent事件
        /// </summary>
        void onArrivedPort()
        {
            onArrivedPortEvent(this);

            PlaySoundOneShot(MNL_MainGame.Instance().resourceRoot.clip_Ship_Arrive);
        }

        void onArrivedWreck()
        {
            onArrivedWreckEvent(this);
        }

        Sequence seq;

        public void moveToChannel(int index)
        {
            Vector3 shipPosition = transform.position;
            // The ship moves by the difference between the two markers rather than onto the target
            // marker, so its offset from the markers is kept. For example, a ship at (1,0) moving
            // from marker (0,0) to marker (0,2) goes to (1,2). currentPos must be read before
            // currentChannel changes.
            Vector3 currentPos = channels[currentChannel].transform.position;
            Vector3 channelPos = channels[index].transform.position;
            currentChannel = index;

            // When the scene is not ready, only currentChannel changes. OnMoveToChannelComplete
            // never runs, so isMoveComplete stays false and no light turns on.
            if (!MNL_MainGame.gameScenceFine)
            {
                return;
            }

            Tweener movementTween = transform.DOMove(
                new Vector3(shipPosition.x + channelPos.x - currentPos.x, shipPosition.y + channelPos.y - currentPos.y, shipPosition.z),
                3f, false);

            movementTween.OnComplete(OnMoveToChannelComplete);

            PlaySoundOneShot(MNL_MainGame.Instance().resourceRoot.clip_Ship_Moving);
        }

        public void OnMoveToChannelComplete()
        {
            // nextMove cleared this flag, and it turns true only here, when the 3-second tween
            // ends.
            isMoveComplete = true;
            SetChannelLight(currentChannel, true);
            StopSound();
        }

        public void moveToPort()
        {
            // Takes the first of ports 0–2 that has no ship yet and is not null.
            int portIndex = 0;
            for (int i = 0; i < PORT_LENGTH; i++)
            {
                if ((ports[i] != null) && (!ports[i].isShipArrived()))
                {
                    portIndex = i;
                    break;
                }
            }
            moveToPort(portIndex);
        }

        public void moveToPort(int portIndex)
        {
            SetChannelLight(currentChannel, false);
            // The port slot and arrival state are set before the scene check, so game state stays
            // correct even when no animation runs.
            ports[portIndex].setShipArrived(this, true);
            isArrivedPort = true;
            this.portIndex = portIndex;

            Vector3 shipPosition = transform.position;
            Vector3 currentPos = channels[currentChannel].transform.position;
            // Starts at entry 14; the switch picks 14, 15 or 16 for port index 0, 1 or 2 and keeps
            // 14 for any other index.
            Vector3 endpointChannelPos = channels[CHANNEL_LENGTH + 1].transform.position;

            switch (portIndex)
            {
                case 0:
                    endpointChannelPos = channels[CHANNEL_LENGTH + 1].transform.position;
                    break;
                case 1:
                    endpointChannelPos = channels[CHANNEL_LENGTH + 2].transform.position;
                    break;
                case 2:
                    endpointChannelPos = channels[CHANNEL_LENGTH + 3].transform.position;
                    break;
                default:
                    break;
            }

            Vector3 portEndpointPosition = ports[portIndex].transform.position;

            Sprite sprite = this.gameObject.GetComponent<SpriteRenderer>().sprite;

            if (!MNL_MainGame.gameScenceFine)
            {
                return;
            }

            // 先进入到channel,然后再进入到港口空位置
            Tweener firstMove = transform.DOMove(
                new Vector3(shipPosition.x + endpointChannelPos.x - currentPos.x + sprite.bounds.size.y / 2 * (float)System.Math.Sin((transform.rotation.z * Mathf.PI) / 180), shipPosition.y + endpointChannelPos.y - currentPos.y + sprite.bounds.size.y / 2 * (float)System.Math.Cos((transform.rotation.z * Mathf.PI) / 180), shipPosition.z),
                1f, false);

            Tweener rotateTween = transform.DOLocalRotate(new Vector3(0, 0, 77f), 1f, RotateMode.Fast);

            Tweener secondMove = transform.DOMove(
                new Vector3(portEndpointPosition.x, portEndpointPosition.y, portEndpointPosition.z),
                1f, false);


            secondMove.OnComplete(onArrivedPort);

            // Appending makes the three one-second steps run one after another: into the entry,
            // turn to 77°, then into the port. The whole move takes 3 seconds, and onArrivedPort
            // fires only after the last step.
            seq = DOTween.Sequence();
            seq.Append(firstMove);
            seq.Append(rotateTween);
            seq.Append(secondMove);


            PlaySoundOneShot(MNL_MainGame.Instance().resourceRoot.clip_Ship_Moving);
        }

        public void moveToWreck()
        {
            int portIndex = 0;
            // Wreck slots are indexes 3–5 in the shared array; the first one with no ship is
            // taken.
            for (int i = 3; i < 6; i++)
            {
                if ((ports[i] != null) && (!ports[i].isShipArrived()))
                {
                    portIndex = i;
                    break;
                }
            }
            moveToWreck(portIndex);
        }

        public void moveToWreck(int portIndex)
        {
            SetChannelLight(currentChannel, false);
            ports[portIndex].setShipArrived(this, true);
            // A wreck arrival also sets isArrivedPort, so nextMove and isShipArrivedPort report
            // true for a wrecked ship too.
            isArrivedPort = true;
            this.portIndex = portIndex;

            Vector3 portEndpointPosition = ports[portIndex].transform.position;

            if (!MNL_MainGame.gameScenceFine)
            {
                return;
            }

            // 先进入到港口空位置
            Tweener secondMove = transform.DOMove(
                new Vector3(portEndpointPosition.x, portEndpointPosition.y, portEndpointPosition.z),
                2f, false);

            Tweener rotateTween = transform.DOLocalRotate(new Vector3(0, 0, -22f), 2f, RotateMode.Fast);
            secondMove.OnComplete(onArrivedWreck);

            PlaySoundOneShot(MNL_MainGame.Instance().resourceRoot.clip_Ship_Moving);
        }

        public void CarryGoods(Goods goods)
        {
            this.goods = goods;
            // The goods are parented at local zero, so they ride with the ship through every
            // tween.
            this.goods.transform.parent = transform;
            this.goods.transform.localPosition = Vector3.zero;
            this.goods.gameObject.SetActive(true);
        }

        public bool isShipMoveComplete()
        {
            return isMoveComplete;
        }

        public bool isShipArrivedPort()
        {
            return isArrivedPort;
        }

        public bool isShipPirateRobbery()
        {
            return isPirateRobbery;
        }

        public void SetShipPirateRobbery(bool isPirateRobbery)
        {
            this.isPirateRobbery = isPirateRobbery;
        }

        public Goods GetGoods()
        {
            return goods;
        }

        public int GetCurrentChannel()
        {
            return currentChannel;
        }

        // 加上船员到船上
        void OnMouseUpAsButton()
        {
            AudioManager_Manila.Instance.PlayExfSound(MNL_MainGame.Instance().resourceRoot.clip_Btn_Click);

            // A ship with every seat taken, or with no goods, counts as full, and the placement
            // panel does not open.
            if (!isPartnersFull())
            {
                panelPutPartnerToship.Show(this);
            }
            else
            {
                CommonFunc.ShowMessage("这艘船满员啦。", 0f, null);
            }
        }

        public void SetPlayer()
        {
            // Unlike the click path, this opens the panel without checking whether the ship is
            // full.
            panelPutPartnerToship.Show(this);
        }

        // 启用或禁用鼠标放置
        public void SetStayOnShipEnable(bool enable)
        {
            if (enable)
            {
                BoxCollider2D box = this.gameObject.GetComponent<BoxCollider2D>();
                box.enabled = true;
            }
            else
            {
                BoxCollider2D box = this.gameObject.GetComponent<BoxCollider2D>();
                box.enabled = false;
            }
        }

        // 获取当前位置对应的港口下标
        public int GetCurrentArrivedPortIndex()
        {
            return portIndex;
        }

        /// <summary>
        /// 货物上面的船员是否已满
        /// </summary>
        /// <returns></returns>
        public bool isPartnersFull()
        {
            // Returns false at the first seat that has no partner; null seats are skipped. With
            // three seats and two taken, the result is false. With no goods or no buttons, it
            // returns true.
            Goods goods = this.GetGoods();
            if (goods != null)
            {
                RedCostButton[] redCostButtons = goods.GetRedCostButtons();

                if (redCostButtons != null)
                {
                    for (int i = 0; i < redCostButtons.Length; i++)
                    {
                        if (redCostButtons[i] != null)
                        {
                            if (!redCostButtons[i].HasPartnerStayOn())
                            {
                                return false;
                            }
                        }
                    }
                }
            }

            return true;
        }

        public void SetChannelLight(int index, bool light)
        {
            // Indexes outside the 17 markers are ignored. For example, after a move from 10 by 10,
            // currentChannel is 20, and turning off its light does nothing.
            if (index >= 0 && index < channels.Length)
            {
                if (channels[index] != null)
                {
                    SpriteRenderer sprite = channels[index].GetComponent<SpriteRenderer>();
                    sprite.enabled = light;
                }
            }
        }

        /// <summary>
        /// Places the ship at once from saved data, with no tweens and no arrival events. The order
        /// matters: currentChannel still holds the old step while the lane displacement is worked
        /// out, and only then becomes step.
        /// </summary>
        public void RestoreScence(GameInfo.GameInfo_Ship gameInfoShip)
        {
            if (gameInfoShip == null)
            {
                return;
            }

            int step = gameInfoShip.step;
            int portIndex = 0;

            if (gameInfoShip.isarrive)
            {
                // Flags 4–9 match the RedCostButton IDs for ports A–C and wrecks A–C, so
                // subtracting 4 gives indexes 0–5. For example, flag 5 gives index 1, port B. When
                // isarrive is false, index 0 is used.
                portIndex = (gameInfoShip.position.flag - 4);
            }

            // 船到达了港口
            if (step > CHANNEL_LENGTH)
            {
                // 航线数据根港口数据没初始化之前或出问题
                if (ports == null || ports.Length <= 0)
                {
                    return;
                }

                this.portIndex = portIndex;
                ports[portIndex].setShipArrived(this, true);
                isArrivedPort = true;

                Vector3 portEndpointPosition = ports[portIndex].transform.position;
                transform.position = portEndpointPosition;
                // A ship restored in a slot always gets the port-facing 77° rotation, whatever
                // slot it is in.
                transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 77f));
            }
            // 船在航线上        
            else
            {
                // 航线数据没初始化之前或出问题
                if (channels == null || channels.Length <= 0)
                {
                    return;
                }

                Vector3 shipPosition = transform.position;
                Vector3 currentPos = channels[currentChannel].transform.position;
                Vector3 channelPos = channels[step].transform.position;
                // This uses the same marker-difference rule as moveToChannel, so a ship must start
                // where its currentChannel marker says for the result to land on step.
                transform.position = new Vector3(shipPosition.x + channelPos.x - currentPos.x, shipPosition.y + channelPos.y - currentPos.y, shipPosition.z);

                SetChannelLight(step, true);
            }
            currentChannel = step;
        }

        private AudioSource audioSource;

        void PlaySoundOneShot(AudioClip clip)
        {
            // Does nothing while CommonFunc.EnablePlayAudio returns false. The AudioSource is
            // looked up once and then cached.
            if (!CommonFunc.EnablePlayAudio())
            {
                return;
            }

            if (audioSource == null)
            {
                audioSource = this.GetComponent<AudioSource>();
            }
            if (audioSource.isPlaying)
            {
                audioSource.Stop();
            }

            audioSource.clip = clip;
            audioSource.PlayOneShot(audioSource.clip);
        }

        void PlaySound(AudioClip clip, double time)
        {
            if (!CommonFunc.EnablePlayAudio())
            {
                return;
            }

            if (audioSource == null)
            {
                audioSource = this.GetComponent<AudioSource>();
            }
            if (audioSource.isPlaying)
            {
                audioSource.Stop();
            }
            audioSource.clip = clip;
            // PlayScheduled takes an absolute time on the audio DSP clock, not a delay, so time
            // must be based on AudioSettings.dspTime.
            audioSource.PlayScheduled(time);
        }

        void StopSound()
        {
            // If no sound has been played yet, the source was never cached and nothing happens.
            if (audioSource != null)
            {
                audioSource.Stop();
            }
        }

    }
}
