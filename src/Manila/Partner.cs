/*
 * A player's partner piece that sits on a RedCostButton. stayOnRedCostButton either places it or
 * removes it. Placing reparents the piece under the button, sets its sprite sorting and placement
 * sound from the button's ID, and registers it with the button. Removing hides the piece and
 * unregisters it from the button passed in. The seat number identifies the owning player, and
 * isStayedOn and GetRedCostButton expose the current placement.
 */
using UnityEngine;

namespace Manila
{
    public class Partner : MonoBehaviour
    {
        /// <summary>
        /// Set only when placing; removal leaves it pointing at the former button, which
        /// Anim_PirateBoard reads as the jump's starting point.
        /// </summary>
        private RedCostButton redCostButton;
        private int player_seatnum;
        private bool isStayed;
        private AudioSource audioSource;

        /// <summary>
        /// Seat number of the owning player; PirateBoardShip uses it to index its icon sprites.
        /// </summary>
        public int playerSeatnum
        {
            get { return player_seatnum; }
            set { player_seatnum = value; }
        }

        public void stayOnRedCostButton(RedCostButton redCostButton, bool toStay, bool isPlaySound)
        {
            if (toStay)
            {
                this.redCostButton = redCostButton;
                transform.SetParent(redCostButton.transform);
                // The offset is local because of the reparenting just before, and lifts the piece
                // slightly above the button's pivot.
                transform.localPosition = new Vector3(0, 0.15f, 0);
                gameObject.SetActive(true);
                SetOrderInLayer(redCostButton);
                // The clip must be assigned before PlaySoundOneShot below, which plays whatever
                // clip the audio source holds.
                SetSound(redCostButton);
                redCostButton.SetPartnerStayOn(this, true);
                isStayed = true;

                if (isPlaySound)
                {
                    PlaySoundOneShot();
                }
            }
            else
            {
                this.gameObject.SetActive(false);
                // On removal the argument is unregistered, not the stored button, so callers must
                // pass the button the partner is on.
                redCostButton.SetPartnerStayOn(this, false);
                isStayed = false;
            }
        }

        public void SetOrderInLayer(RedCostButton redCostButton)
        {
            if (redCostButton != null)
            {
                // Ship slots are layered by their place in the ship: first slots 30, second 31,
                // third 32, and the first ship's fourth slot 33, so later slots draw on top. Any
                // other ID leaves the sorting order unchanged.
                switch (redCostButton.ID)
                {
                    case (int)RedCostButton.ID_Chance.SHIP_GOODS_1_1:
                    case (int)RedCostButton.ID_Chance.SHIP_GOODS_2_1:
                    case (int)RedCostButton.ID_Chance.SHIP_GOODS_3_1:
                    case (int)RedCostButton.ID_Chance.SHIP_GOODS_4_1:
                        gameObject.GetComponent<SpriteRenderer>().sortingOrder = 30;
                        break;
                    case (int)RedCostButton.ID_Chance.SHIP_GOODS_1_2:
                    case (int)RedCostButton.ID_Chance.SHIP_GOODS_2_2:
                    case (int)RedCostButton.ID_Chance.SHIP_GOODS_3_2:
                    case (int)RedCostButton.ID_Chance.SHIP_GOODS_4_2:
                        gameObject.GetComponent<SpriteRenderer>().sortingOrder = 31;
                        break;
                    case (int)RedCostButton.ID_Chance.SHIP_GOODS_1_3:
                    case (int)RedCostButton.ID_Chance.SHIP_GOODS_2_3:
                    case (int)RedCostButton.ID_Chance.SHIP_GOODS_3_3:
                    case (int)RedCostButton.ID_Chance.SHIP_GOODS_4_3:
                        gameObject.GetComponent<SpriteRenderer>().sortingOrder = 32;
                        break;
                    case (int)RedCostButton.ID_Chance.SHIP_GOODS_1_4:
                        gameObject.GetComponent<SpriteRenderer>().sortingOrder = 33;
                        break;
                }
            }
        }

        public void SetSound(RedCostButton redCostButton)
        {
            if (redCostButton != null)
            {
                // IDs not listed leave clip null, and InitSound then clears the source's clip.
                AudioClip clip = null;
                switch (redCostButton.ID)
                {
                    case (int)RedCostButton.ID_Chance.PORTS_NAVIGATOR_1:
                    case (int)RedCostButton.ID_Chance.PORTS_NAVIGATOR_2:
                        clip = MNL_MainGame.Instance().resourceRoot.clip_Lay_Navigator;
                        break;
                    case (int)RedCostButton.ID_Chance.PORTS_PIRATE_1:
                    case (int)RedCostButton.ID_Chance.PORTS_PIRATE_2: { clip = MNL_MainGame.Instance().resourceRoot.clip_Lay_Pirate; }
                        break;
                    case (int)RedCostButton.ID_Chance.PORTS_PORT_1:
                    case (int)RedCostButton.ID_Chance.PORTS_PORT_2:
                    case (int)RedCostButton.ID_Chance.PORTS_PORT_3: { clip = MNL_MainGame.Instance().resourceRoot.clip_Lay_Port; }
                        break;
                    case (int)RedCostButton.ID_Chance.PORTS_WRECK_1:
                    case (int)RedCostButton.ID_Chance.PORTS_WRECK_2:
                    case (int)RedCostButton.ID_Chance.PORTS_WRECK_3:
                        clip = MNL_MainGame.Instance().resourceRoot.clip_Lay_Wreck;
                        break;
                    case (int)RedCostButton.ID_Chance.PORTS_INSURANCE:
                        clip = MNL_MainGame.Instance().resourceRoot.clip_Lay_Insurance;
                        break;
                    // All ship slots share one clip; the cases are split by ship only.
                    case (int)RedCostButton.ID_Chance.SHIP_GOODS_1_1:
                    case (int)RedCostButton.ID_Chance.SHIP_GOODS_1_2:
                    case (int)RedCostButton.ID_Chance.SHIP_GOODS_1_3:
                    case (int)RedCostButton.ID_Chance.SHIP_GOODS_1_4:
                        clip = MNL_MainGame.Instance().resourceRoot.clip_Lay_Ship;
                        break;
                    case (int)RedCostButton.ID_Chance.SHIP_GOODS_2_1:
                    case (int)RedCostButton.ID_Chance.SHIP_GOODS_2_2:
                    case (int)RedCostButton.ID_Chance.SHIP_GOODS_2_3:
                        clip = MNL_MainGame.Instance().resourceRoot.clip_Lay_Ship;
                        break;
                    case (int)RedCostButton.ID_Chance.SHIP_GOODS_3_1:
                    case (int)RedCostButton.ID_Chance.SHIP_GOODS_3_2:
                    case (int)RedCostButton.ID_Chance.SHIP_GOODS_3_3:
                        clip = MNL_MainGame.Instance().resourceRoot.clip_Lay_Ship;
                        break;
                    case (int)RedCostButton.ID_Chance.SHIP_GOODS_4_1:
                    case (int)RedCostButton.ID_Chance.SHIP_GOODS_4_2:
                    case (int)RedCostButton.ID_Chance.SHIP_GOODS_4_3:
                        clip = MNL_MainGame.Instance().resourceRoot.clip_Lay_Ship;
                        break;
                }

                InitSound(clip);
            }
        }

        public bool isStayedOn()
        {
            return isStayed;
        }

        public RedCostButton GetRedCostButton()
        {
            return redCostButton;
        }

        private void InitSound(AudioClip clip)
        {
            // The AudioSource is looked up on first use and cached.
            if (audioSource == null)
            {
                audioSource = GetComponent<AudioSource>();
            }

            audioSource.clip = clip;
        }

        private void PlaySoundOneShot()
        {
            // When the global audio switch is off nothing plays, and a sound already playing is
            // left alone.
            if(!CommonFunc.EnablePlayAudio())
            {
                return;
            }

            if (audioSource.isPlaying)
            {
                audioSource.Stop();
            }

            audioSource.PlayOneShot(audioSource.clip);
        }

        /// <summary>
        /// Destroys the whole game object, not only this component.
        /// </summary>
        public void DestoryObject()
        {
            Object.Destroy(this.gameObject);
        }

        public void OnDestroy() //销毁事件
        {

        }
    }
}
