/*
 * Fills five skill rows, one per card list of the seat (build, exchange, append, choose, order).
 * Each row gets one slot per distinct skillType, showing the type's icon and the number of unused
 * cards of that type. Slots are the row's existing children, used in order of each type's first
 * appearance. CloseView hides every slot's icon and number before the next call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Gizmos_ShowPlayerSillControl : MonoBehaviour
{
    private Gizmos_GameControl theMaster;

	[HideInInspector]
    public int theSeatNum;

    public List<Transform> transform_skills;

    public void ShowPlayerSkills(Gizmos_GameControl master, int seatNum)
    {
        theMaster = master;
        theSeatNum = seatNum;

        Gizmos_PlayerBean playerBean = master.playerControls[seatNum].playerBean;

        //获取技能类型个数和技能数
        for (int i = 0; i < 5; i++)
        {
            int nullSkillNum = 0;
            List<int> skillTypes = new List<int>();

            List<Gizmos_CardBean> cardBeans = null;
            switch (i)
            {
                case 0:
                    cardBeans = playerBean.buildCards;
                    break;
                case 1:
                    cardBeans = playerBean.exchangeCards;
                    break;
                case 2:
                    cardBeans = playerBean.appendCards;
                    break;
                case 3:
                    cardBeans = playerBean.chooseCards;
                    break;
                case 4:
                    cardBeans = playerBean.orderCards;
                    break;
                default:
                    break;
            }

            // Example: types 2, 5, 2 where only the first type-2 card is used. Slot 0 gets type 2
            // with 0, slot 1 gets type 5 with 1, and the third card raises slot 0 to 1. A used
            // card after the first of its type adds nothing.
            foreach (var item in cardBeans)
            {
                int skillType = item.skillType;
                if (skillTypes.Contains(skillType))
                {
                    if (!item.hasUse)
                    {
                        var skillControl = transform_skills[i].GetChild(skillTypes.IndexOf(skillType));
                        Gizmos_SkillControl sc = skillControl.GetComponent<Gizmos_SkillControl>();
                        // sc.num was set when this slot was opened earlier in the same call, so
                        // counting starts from 0 or 1, never from an earlier showing. The count
                        // must stay below numSprites' count.
                        sc.num = sc.num + 1;
                        sc.numImage.sprite = master.numSprites[sc.num];
                    }
                }
                else
                {
                    nullSkillNum += 1;
                    // Each row needs at least as many children as there are distinct types in its
                    // list. The new slot is the next unused child.
                    var skillObj = transform_skills[i].GetChild(skillTypes.Count);
                    skillObj.gameObject.SetActive(true);
                    skillObj.GetChild(1).gameObject.SetActive(true);
                    skillObj.GetChild(1).GetComponent<Image>().sprite = master.cardSkillSprites[skillType];
                    Gizmos_SkillControl sc = skillObj.GetComponent<Gizmos_SkillControl>();
                    (sc.gameObject_num).SetActive(true);
                    if (item.hasUse)
                    {
                        sc.num = 0;
                        sc.numImage.sprite = master.numSprites[0];
                    }
                    else
                    {
                        sc.num = 1;
                        sc.numImage.sprite = master.numSprites[1];
                    }
                        
                    skillTypes.Add(skillType);
                }
            }
        }
    }

    public void Btn_CloseView_Click()
    {
        theMaster.audioPlayer.playSound(theMaster.sound_btn);

        CloseView();
    }

    public void CloseView()
    {
        this.gameObject.SetActive(false);

        for (int i = 0; i < 5; i++)
        {
            int skillObjNum = transform_skills[i].childCount;
            //重置技能背景已存在的数据
            for (int j = 0; j < skillObjNum; j++)
            {
                var skillObj = transform_skills[i].GetChild(j);
                // Only the icon (child 1) and the number are hidden; the slot object itself stays
                // active.
                skillObj.GetChild(1).gameObject.SetActive(false);
                Gizmos_SkillControl sc = skillObj.GetComponent<Gizmos_SkillControl>();
                sc.gameObject_num.SetActive(false);
                
            }
        }
    }
}
