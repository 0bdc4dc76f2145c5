/*
 * Holds the shared state of an Avalon game session: player count, round, the local player's seat
 * and role, every seat's role, and the per-round rule tables. Instance() lazily creates one shared
 * object. It reads the room size from NetManager and rebuilds the selectable role list whenever
 * that size changes. GetRoleType uses the local role and the real role at a clicked seat to choose
 * which role labels may be offered for that seat. GetMemberCount and GetFailCount look up the
 * current round, which is 1-based, in tables chosen by player count.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
namespace Avalon
{
    public class Avalon_Data
    {
        /// <summary>
        /// The single shared object, which only Instance() creates or updates.
        /// </summary>
        private static Avalon_Data instance= null;

        /// <summary>
        /// History of per-round outcomes held as ActionResult records; nothing in this class adds
        /// to it.
        /// </summary>
        public List<ActionResult> actionresults = new List<ActionResult>();
        public int playerCount;//玩家数量
        public int round;//游戏轮次
        public int state;//游戏状态
        public int makerId;//上一个组队的成员
        public int myRole;//我的身份
        public int myIndex;//我的位置
        public RunMode runMode = RunMode.Online;
        /// <summary>
        /// Backing field for playerroles, indexed by seat and holding Role values as ints;
        /// GetRoleType reads it at the clicked seat, so it needs an entry for every seat before
        /// other seats are clicked.
        /// </summary>
        private List<int> Playerroles;//玩家角色
        /// <summary>
        /// The full menu of role labels built by InitRoleTypeList, always starting with unKnown and
        /// ending with Lackey.
        /// </summary>
        private List<int> roleTypeList;//随机身份数组
        /// <summary>
        /// The setter logs each assignment and stores the given list reference as is.
        /// </summary>
        public List<int> playerroles
        {
            set
            {
                this.Playerroles = value;
                Debug.Log("set Playerroles");
            }
            get
            {
                return this.Playerroles;
            }
        }
       

        //背景颜色
        public readonly Color defaultColor = new Color(1f, 0.62f, 0.26f, 1f);
        //红色
        public readonly Color lackeyColor = new Color(1f, 0.21f, 0.21f, 1f);

        public readonly Color loyalColor = new Color(0.13f, 0.43f, 1f, 1f);
        //角色名字
        public const string Merlin = "梅林";
        public const string Percivale = "派西维尔";
        public const string NormalLoyal = "亚瑟的忠臣";
        public const string Morgana = "莫甘娜";
        public const string Modred = "莫德雷德";
        public const string Oberyn = "奥伯伦";
        public const string Assassin = "刺客";
        public const string Lackey = "爪牙";
        //身份分配
        public const string Instruction_5 = "好人：梅林，派西维尔，忠臣 *1\n坏人：莫甘娜，刺客";
        public const string Instruction_6 = "好人：梅林，派西维尔，忠臣 *2\n坏人：莫甘娜，刺客";
        public const string Instruction_7 = "好人：梅林，派西维尔，忠臣 *2\n坏人：莫甘娜，内奸，刺客";
        public const string Instruction_8 = "好人：梅林，派西维尔，忠臣 *3\n坏人：莫甘娜，刺客，爪牙";
        public const string Instruction_9 = "好人：梅林，派西维尔，忠臣 *3\n坏人：黑老大，莫甘娜，内奸，刺客";





        public enum GameStatus
        {
            Watch,
            Comfirm,
            ChooseTeamMember,
            Speak,
            Vote,
            Task,
            TaskEnd,
            Finish
        }

        /// <summary>
        /// Numeric codes stored in myRole, playerroles and the role menus; unKnown and
        /// MerlinOrMorgana serve as labels in the menus rather than as roles given out, and
        /// GetRoleType treats a myRole of 0 like NormalLoyal.
        /// </summary>
        public enum Role
        {
            NormalLoyal = 1,
            Lackey = 2,
            Merlin = 3,
            Percivale = 4,
            Morgana = 5,
            Assassin = 6,
            Oberyn = 7,
            Modred = 8,
            unKnown = 9,
            MerlinOrMorgana = 10
        }
        //每次游戏需要执行任务的人数
        
        public readonly int[] MemberRequire_5 = new int[]{2, 3, 2, 3, 3};
        public readonly int[] MemberRequire_6 = new int[]{2, 3, 4, 3, 4};
        public readonly int[] MemberRequire_7 = new int[]{2, 3, 3, 4, 4};
        public readonly int[] MemberRequire_8 = new int[]{3, 4, 4, 5, 5};

        //每次游戏需要失败的成员个数
        public readonly int[] FailCondition_5 = new int[] { 1, 1, 1, 1, 1 };
        public readonly int[] FailCondition_6 = new int[] { 1, 1, 1, 1, 1 };
        public readonly int[] FailCondition_7 = new int[] { 1, 1, 1, 2, 1 };
        public readonly int[] FailCondition_8 = new int[] { 1, 1, 1, 2, 1 };
        public Avalon_Data()
        {

        }

        /// <summary>
        /// On the first call this builds the object; on later calls it compares playerCount with
        /// the current room member count and rebuilds the role menu only when they differ, so a
        /// room that changes size gets a matching menu on the next call.
        /// </summary>
        public static Avalon_Data Instance()
        {
            if (instance == null)
            {
                instance = new Avalon_Data();
                instance.playerCount = NetManager.Instance().userData.roomMemberDataList.Count;
                instance.InitRoleTypeList();

            }
            else if (instance.playerCount != NetManager.Instance().userData.roomMemberDataList.Count)
            {
                instance.playerCount = NetManager.Instance().userData.roomMemberDataList.Count;
                instance.InitRoleTypeList();
            }
            return instance;
        }

        /// <summary>
        /// Builds the menu as unKnown, Merlin, Percivale, NormalLoyal, Morgana, Assassin, then the
        /// extra roles for this size, then Lackey; for 7 players that is [9,3,4,1,5,6,7,2], and for
        /// 9 players [9,3,4,1,5,6,8,7,2].
        /// </summary>
        private void InitRoleTypeList()
        {
            this.roleTypeList = new List<int>();
            this.roleTypeList.Add((int)Role.unKnown);
            this.roleTypeList.Add((int)Role.Merlin);
            this.roleTypeList.Add((int)Role.Percivale);
            this.roleTypeList.Add((int)Role.NormalLoyal);
            this.roleTypeList.Add((int)Role.Morgana);
            this.roleTypeList.Add((int)Role.Assassin);
            switch (playerCount)
            {
                case 5:
                    break;
                case 6:
                    break;
                case 7:
                    this.roleTypeList.Add((int)Role.Oberyn);
                    break;
                case 8:
                    break;
                case 9:
                    this.roleTypeList.Add((int)Role.Modred);
                    this.roleTypeList.Add((int)Role.Oberyn);
                    break;
                default:
                    break;
            }
            this.roleTypeList.Add((int)Role.Lackey);
            

        }

        /// <summary>
        /// Returns the role labels the local player may assign to the seat at index; clicking one's
        /// own seat yields only unKnown and the real role.
        /// </summary>
        public List<int> GetRoleType(int index)
        {
            //点击自己
            if (index == myIndex)
            {
                List<int> temp = new List<int>();
                temp.Add((int)Role.unKnown);
                temp.Add(myRole);
                return temp;
            }
            switch (myRole)
            {
                // A role of 0 and NormalLoyal both get a copy of the full menu, because they see
                // no hidden roles.
                case 0:
                case (int)Role.NormalLoyal://忠臣看不到任何角色
                    return new List<int>(roleTypeList);

                case (int)Role.Assassin://坏人之间互相可见
                case (int)Role.Modred:
                case (int)Role.Morgana:
                case (int)Role.Lackey:
                    // For an evil teammate the copy keeps only evil labels, without Oberyn, and
                    // without one's own role unless it is Lackey; with 8 players an Assassin
                    // clicking Morgana gets [9,3,4,1,5,6,2] reduced to [9,5,2].
                    if (playerroles[index] == (int)Role.Assassin || playerroles[index] == (int)Role.Lackey || playerroles[index] == (int)Role.Morgana || playerroles[index] == (int)Role.Modred)
                    {
                        List<int> temp2 = new List<int>(roleTypeList);
                        //自己单独看到自己,其他人看不到自己
                        if (myRole != (int)Role.Lackey)
                        {
                            temp2.Remove(myRole);
                        }
                      
                        temp2.Remove((int)Role.Merlin);
                        temp2.Remove((int)Role.Percivale);
                        temp2.Remove((int)Role.NormalLoyal);
                        if(temp2.IndexOf((int)Role.Oberyn) != -1)
                        {
                            temp2.Remove((int)Role.Oberyn);
                
                        }
                        if (playerCount == 5 || playerCount == 6 || playerCount==7)
                        {
                            // With 5 to 7 players Lackey is also removed from this list.
                            temp2.Remove((int)Role.Lackey);
                        }
                        return temp2;
                    }
                    else//其他人为梅林，派西维尔，忠臣或奥伯伦
                    {
                        // A seat that is not a known teammate can only be labelled unknown or
                        // good, with Oberyn added for 7 or 9 players because Oberyn stays hidden
                        // from the other evil roles.
                        List<int> temp3 = new List<int>();
                        temp3.Add((int)Role.unKnown);
                        temp3.Add((int)Role.Merlin);
                        temp3.Add((int)Role.Percivale);
                        temp3.Add((int)Role.NormalLoyal);
                        if (playerCount == 7 || playerCount == 9)
                        {
                            temp3.Add((int)Role.Oberyn);
                        }
                        return temp3;
                    }

                case (int)Role.Merlin://梅林可以看到除莫德雷德外的坏人
                    // isIn marks seats Merlin cannot tell apart as evil: NormalLoyal, Percivale or
                    // Modred; Merlin's own seat was handled above.
                    bool isIn = (playerroles[index] == (int)Role.NormalLoyal || playerroles[index] == (int)Role.Percivale || playerroles[index] == (int)Role.Modred);
                    if (!isIn)
                    {
                        // Seats Merlin recognises get the evil labels minus Modred; with 9 players
                        // [9,3,4,1,5,6,8,7,2] becomes [9,5,6,7,2].
                        List<int> temp5 = new List<int>(roleTypeList);
                        temp5.Remove((int)Role.Merlin);
                        temp5.Remove((int)Role.Percivale);
                        temp5.Remove((int)Role.NormalLoyal);
                        if (temp5.IndexOf((int)Role.Modred) != -1)
                        {
                            temp5.Remove((int)Role.Modred);
                        }
                        return temp5;
                    }
                    else
                    {
                        // Hidden seats offer unKnown, Percivale and NormalLoyal, plus Modred at 9
                        // players since only then is Modred in the game.
                        List<int> temp6 = new List<int>();
                        temp6.Add((int)Role.unKnown);
                        temp6.Add((int)Role.Percivale);
                        temp6.Add((int)Role.NormalLoyal);
                        if (playerCount == 9)
                        {
                            temp6.Add((int)Role.Modred);
                        }
                        return temp6;
                    }

                case (int)Role.Percivale://派西维尔可以看到梅林和莫甘娜
                    // Percivale sees Merlin and Morgana without knowing which is which, so both
                    // get the combined MerlinOrMorgana label as well as each single name.
                    if (playerroles[index] == (int)Role.Merlin || playerroles[index] == (int)Role.Morgana)
                    {
                        List<int> temp7 = new List<int>();
                        temp7.Add((int)Role.unKnown);
                        temp7.Add((int)Role.MerlinOrMorgana);
                        temp7.Add((int)Role.Merlin);
                        temp7.Add((int)Role.Morgana);
                        return temp7;


                    }
                    else
                    {
                        // Any other seat gets the menu without Percivale, Merlin and Morgana, and
                        // with 5 or 6 players Lackey is dropped too.
                        List<int> temp8 = new List<int>(roleTypeList);
                        temp8.Remove((int)Role.Percivale);
                        temp8.Remove((int)Role.Merlin);
                        temp8.Remove((int)Role.Morgana);
                        if (playerCount == 5 || playerCount == 6)
                        {
                            temp8.Remove((int)Role.Lackey);
                        }
                        return temp8;
                    }

                case (int)Role.Oberyn://奥伯伦看不到其他人
                    // Oberyn sees no one, so every seat gets the full menu minus Oberyn itself.
                    List<int> temp9 = new List<int>(roleTypeList);
                    temp9.Remove((int)Role.Oberyn);
                    return temp9;

                default:
                    return roleTypeList;

            }
            

        }
        //获取当前轮次任务需要的人数
        public int GetMemberCount()
        {
            // round must be between 1 and 5, or the indexing below throws; with 6 players in round
            // 3 this returns MemberRequire_6[2], which is 4.
            int[] MemberRequire;
            switch(playerCount) 
            {

                case 5:
                    MemberRequire = MemberRequire_5;
                    break;
                case 6:
                    MemberRequire = MemberRequire_6;
                    break;
                case 7:
                    MemberRequire = MemberRequire_7;
                    break;
                default:
                    MemberRequire = MemberRequire_8;
                    break;
            }
            return MemberRequire[round - 1];
        }

        //获取当前轮次任务失败需要的人数
        public int GetFailCount()
        {
            // The player-count choice mirrors GetMemberCount; with 7 players in round 4 this
            // returns FailCondition_7[3], which is 2.
            int[] FailCondition;
            switch(playerCount)
            {
                case 5:
                    FailCondition = FailCondition_5;
                    break;
                case 6:
                    FailCondition = FailCondition_6;
                    break;
                case 7:
                    FailCondition = FailCondition_7;
                    break;
                default:
                    FailCondition = FailCondition_8;
                    break;
            }
            return FailCondition[round - 1];
        }





    }

    /// <summary>
    /// Record of one round: its number, the success flag as an int, the seat that proposed the
    /// team, the vote counts and the team's seat indices; membersIndex stays null until assigned.
    /// </summary>
    public class ActionResult
    {
        public int round;
        public int issucess;
        public int makerIndex;
        public int agreeCount;
        public int disagreeCount;
        public List<int> membersIndex;
        public ActionResult()
        {

        }
    }
    
}
