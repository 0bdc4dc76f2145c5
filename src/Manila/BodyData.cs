/*
 * Holds the string keys used to read and write fields of game messages, such as user, seat, price,
 * position, ship and stock fields. Each value spells its own constant name, so a key in a message
 * matches the name used in code. Because they are const, the strings are copied into the code that
 * uses them.
 */
using UnityEngine;

namespace Manila
{
    // 通用的数据定义
    public class BodyData
    {
        public const string code = "code";
        public const string body = "body";
        public const string msgType = "msgType";

        public const string userid = "userid";                          // 用户id
        public const string seatnum = "seatnum";                        // 座位id
        public const string isready = "isready";                        // 准备状态
        public const string isonline = "isonline";                      // 在线状态

        public const string price = "price";                            // 货物、船长股票的价格
        public const string stockid = "stockid";                        // 货物、船长股票的id

        public const string position = "position";                      // 自己的位置
        public const string toposition = "toposition";                  // 目标位置

        public const string costcoin = "costcoin";                      // 花费的货量

        /// <summary>
        /// The existing note splits this one int into two 4-bit halves, one for the lane and one
        /// for the stock type. A reader must unpack both halves from the same value.
        /// </summary>
        public const string flag = "flag";                              // 航道上货物、海盗flag等的数据，前4位货物所在航道，后4位股票类型
        public const string nums = "nums";                              // 航道上货物、海盗的数量
        /// <summary>
        /// This key and isboarding carry 0/1 integers, not booleans, as the notes on each show.
        /// </summary>
        public const string isskip = "isskip";                          // 前进or原地不动 0：停 1：前进
        public const string isboarding = "isboarding";                  // 上船or退船 0：退 1：上
        public const string steps = "steps";                            // 移动的格数
        public const string ships = "ships";                            // 三艘船的多条船的数据
        public const string loans = "loans";
        /// <summary>
        /// Unlike isskip and isboarding, fromserver is described as true/false.
        /// </summary>
        public const string fromserver = "fromserver";                  // true:服务端发送疯狂按钮 false:其他
        public const string goods = "goods";                            // 缩略图船上货物数据
        public const string stocks = "stocks";                          // 股票数据
        public const string timeout = "timeout";                        // 操作剩余时间
        public const string gameinfo = "gameinfo";                      // 游戏数据
    }
}
