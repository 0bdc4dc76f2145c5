/*
 * Keeps one player's side of the board: references to the shared placement targets (red cost
 * buttons, ships, pirates), up to three partner pieces, and the player's data record.
 * InitPlayerInfo must run first, because it stores the targets that EnableLayPartner switches and
 * allocates the slots that GetFreePartner scans. SavePlayerInfo stores the data record after
 * working out its stock and loan totals. The money, partner-count and stock reads and updates all
 * act on that record, and they do nothing or return defaults until it has been saved.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace Manila
{
    public class MNL_Player : MonoBehaviour
    {
        // 玩家ID
        public int userid;
        // 玩家座位号
        private int my_seatnum;
        //玩家昵称
        public string nickname = string.Empty;
        // 玩家的边界线
        private RedCostButton[] redCostButtons;
        // 玩家的货船
        private Ship[] ships;
        /// <summary>
        /// Shared pirate target, switched together with the ships and red cost buttons.
        /// </summary>
        private Pirates pirates;

        /// <summary>
        /// Indexed 0 to 5 by GetFreePartner according to the position flag, so this needs at least
        /// six entries.
        /// </summary>
        public GameObject[] partnerPrefabs;
        // 玩家的伙伴船
        private Partner[] partners;

        // 玩家数据
        private PlayerInfoData playerInfoData;

        //初始化函数
        public void InitPlayerInfo(int userid, int seatnum, string nickname, RedCostButton[] redCostButtons, Ship[] ships, Pirates pirates)
        {
            // The three targets have to be stored before EnableLayPartner(false) below, because it
            // loops over them.
            this.userid = userid;
            this.seatnum = seatnum;
            this.nickname = nickname;
            this.redCostButtons = redCostButtons;
            this.ships = ships;
            this.pirates = pirates;
            // Makes sure the three partner slots exist before any call to GetFreePartner indexes
            // them.
            GetPartners();
            EnableLayPartner(false);
        }

        /// <summary>
        /// Wraps my_seatnum. This is the value stamped on each new partner, not the seat number
        /// held in the data record.
        /// </summary>
        public int seatnum
        {
            get { return my_seatnum; }
            set { my_seatnum = value; }
        }

        /// <summary>
        /// Turns placement on or off for every red cost button, for ships still at sea and for the
        /// pirates in a single call.
        /// </summary>
        public void EnableLayPartner(bool enable)
        {
            //设置红线可以放置港口
            for (int i = 0; i < redCostButtons.Length; i++)
            {
                redCostButtons[i].SetLayPartnerEnable(enable);
            }

            //设置没有到达航线的船可以被点击放置港口
            for (int j = 0; j < ships.Length; j++)
            {
                // A ship that has already reached port stays unclickable even when enable is true.
                if (!ships[j].isShipArrivedPort())
                    ships[j].SetStayOnShipEnable(enable);
                else
                    ships[j].SetStayOnShipEnable(false);
            }
            // 海盗可以被点击放置港口
            pirates.SetStayOnEnable(enable);
        }

        // 重置玩家（销毁所有伙伴）
        public void ResetPlayer()
        {
            // Destroys each partner object and clears its slot while keeping the array, so the
            // next GetFreePartner call creates fresh pieces.
            if (partners != null && partners.Length > 0)
            {
                for (int i = 0; i < partners.Length; i++)
                {
                    if (partners[i] != null)
                    {
                        partners[i].DestoryObject();
                        partners[i] = null;
                    }
                }
            }
        }

        // 获取伙伴数组
        public Partner[] GetPartners()
        {
            // The array is created on the first call and reused after that. It always has three
            // slots.
            if (partners == null)
            {
                partners = new Partner[3];
            }

            return partners;
        }

        // 获得一个空的伙伴
        public Partner GetFreePartner(int positionflag)
        {
            // Returns the first slot whose partner is not already placed. If that slot is empty, a
            // new partner is first created from the prefab chosen by the position flag. Example:
            // slot 0 is placed and slot 1 is null, and positionflag is BEACH1, so slot 0 is
            // skipped, partnerPrefabs[1] is instantiated into slot 1 and that partner is returned.
            GameObject partnerPrefab = null;

            for (int i = 0; i < partners.Length; i++)
            {
                // A slot that already holds a placed partner is never reused.
                if (partners[i] != null && partners[i].isStayedOn())
                {
                    continue;
                }
                // A slot that exists but is not placed is returned as it is, with no new object.
                if (partners[i] == null)
                {
                    switch (positionflag)
                    {
                        case (int)PARTNER_POSITION_FLAG.PORT:
                        case (int)PARTNER_POSITION_FLAG.WILD1:
                        case (int)PARTNER_POSITION_FLAG.WILD2:
                        case (int)PARTNER_POSITION_FLAG.WILD3:
                        case (int)PARTNER_POSITION_FLAG.WILD4:
                        case (int)PARTNER_POSITION_FLAG.WILD5:
                        case (int)PARTNER_POSITION_FLAG.WILD6:
                        case (int)PARTNER_POSITION_FLAG.WILD7:
                        case (int)PARTNER_POSITION_FLAG.WILD8:
                        case (int)PARTNER_POSITION_FLAG.WILD9:
                        case (int)PARTNER_POSITION_FLAG.WILD10:
                        case (int)PARTNER_POSITION_FLAG.WILD11:
                        case (int)PARTNER_POSITION_FLAG.WILD12:
                            partnerPrefab = partnerPrefabs[0];
                            break;

                        case (int)PARTNER_POSITION_FLAG.BEACH1:
                        case (int)PARTNER_POSITION_FLAG.BEACH2:
                            partnerPrefab = partnerPrefabs[1];
                            break;

                        case (int)PARTNER_POSITION_FLAG.ISLAND1:
                        case (int)PARTNER_POSITION_FLAG.ISLAND2:
                            partnerPrefab = partnerPrefabs[2];
                            break;

                        case (int)PARTNER_POSITION_FLAG.OCEAN1:
                        case (int)PARTNER_POSITION_FLAG.OCEAN2:
                        case (int)PARTNER_POSITION_FLAG.OCEAN3:
                            partnerPrefab = partnerPrefabs[3];
                            break;

                        case (int)PARTNER_POSITION_FLAG.SEA1:
                        case (int)PARTNER_POSITION_FLAG.SEA2:
                        case (int)PARTNER_POSITION_FLAG.SEA3:
                            partnerPrefab = partnerPrefabs[4];
                            break;

                        case (int)PARTNER_POSITION_FLAG.RIVER:
                            partnerPrefab = partnerPrefabs[5];
                            break;
                    }

                    // Every partner created here is stamped with this player's seat number.
                    GameObject partnerObject = GameObject.Instantiate(partnerPrefab);
                    partners[i] = partnerObject.GetComponent<Partner>();
                    partners[i].playerSeatnum = seatnum;
                }

                return partners[i];
            }

            // Reached only when all three partners are placed.
            return null;
        }

        # region 玩家信息

        /// <summary>
        /// A null record is ignored and any earlier record stays in place.
        /// </summary>
        public void SavePlayerInfo(PlayerInfoData infoData)
        {
            if (infoData == null)
            {
                return;
            }

            // 计算股票数量和贷款数量
            infoData.stocknum = InitStockNum(infoData.stocks);
            infoData.loannum = InitLoanNum(infoData.stocks);

            this.playerInfoData = infoData;
        }

        // 初始化股票个数 
        private int InitStockNum(List<StockData> list)
        {
            int stockNum = 0;

            if (list != null && list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    StockData stock = list[i];
                    if (stock.num > 0)
                    {
                        for (int j = 0; j < stock.num; j++)
                        {
                            stockNum++;
                        }
                    }
                }
            }
            return stockNum;
        }

        // 初始化贷款个数
        private int InitLoanNum(List<StockData> list)
        {
            int loanNum = 0;

            if (list != null && list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    StockData stock = list[i];

                    if (stock.loannum > 0)
                    {
                        loanNum += stock.loannum;
                    }
                }
            }
            return loanNum;
        }

        // 获取玩家信息
        public PlayerInfoData GetPlayerInfo()
        {
            if (playerInfoData != null)
            {
                return playerInfoData;
            }
            return null;
        }

        // 更新玩家金币
        public void UpdatePlayerCoin(int coinnum)
        {
            if (playerInfoData != null)
            {
                playerInfoData.money -= coinnum;
            }
        }

        //更新玩家金币（收益）
        public void UpdatePlayerCoinNew(int coinnum)
        {
            if (playerInfoData != null)
            {
                playerInfoData.money += coinnum;
            }
        }

        // 更新玩家港口数量
        public void UpdatePlayerPartnerNum(int partnernum)
        {
            if (playerInfoData != null)
            {
                playerInfoData.partnernum -= partnernum;
            }
        }

        // 获取玩家userid
        public int GetUserid()
        {
            if (playerInfoData != null)
            {
                return playerInfoData.userid;
            }
            return -1;
        }

        // 获取玩家seatnum
        public int GetSeatNum()
        {
            if (playerInfoData != null)
            {
                return playerInfoData.seatnum;
            }
            return -1;
        }

        // 判断是否可以购买货船(第一个return true是因为 路过海盗区域 可能没有金币了还强制放置 )
        public bool CompareCoin(int costcoin)
        {
            // A cost of zero or less passes even without a saved record.
            if (costcoin <= 0)
                return true;
            if (playerInfoData != null)
            {
                if (playerInfoData.money >= costcoin)
                {
                    return true;
                }

                return false;
            }

            return false;
        }

        // 判断是否可以贷款
        public bool CompareLoanStock(int costcoin)
        {
            if (costcoin <= 0)
                return true;

            if (playerInfoData != null)
            {
                if (playerInfoData.money >= costcoin)
                {
                    return true;
                }
                // 计算股票贷款后可以拿到的金币数
                if (playerInfoData.money + (playerInfoData.stocknum - playerInfoData.loannum) * 12 >= costcoin)
                {
                    return true;
                }
                return false;
            }

            return false;
        }

        // 取消股份抵押贷款
        public void GiveupStockLoan(int type)
        {
            if (type == 1)
            {
                NetManager.Instance().netSendMsg.manila.Send_BidDirectorPlayerFinish(0, true);
            }
            // 2.买股票
            else if (type == 2)
            {
                NetManager.Instance().netSendMsg.manila.Send_BuyStockComplete(-1, true);
            }
            // 3.买港口
            else if (type == 3)
            {
                NetManager.Instance().netSendMsg.manila.Send_PutPartnerComplete(0, 0, true);
            }
        }

        // 股份数量加1
        public void UpdateStockInfo(int flag)
        {
            // Each entry whose flag matches gains one share and adds one to the total. The loan
            // count is left as it is, and a flag with no match changes nothing.
            if (playerInfoData != null && playerInfoData.stocks != null && playerInfoData.stocks.Count > 0)
            {
                for (int i = 0; i < playerInfoData.stocks.Count; i++)
                {
                    if (flag == playerInfoData.stocks[i].flag)
                    {
                        playerInfoData.stocks[i].num++;
                        playerInfoData.stocknum++;
                    }
                }
            }
        }

        #endregion
    }
}
