/*
 * Relays a player object's input events to the assigned handlers: Down and Enter both raise
 * InCallBack, Exit and Up both raise OutCallBack, and Click raises clickCallBack, each passing
 * this component.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


namespace Santorini
{
	public class PlayerControl : MonoBehaviour
	{
 
		public Action<PlayerControl> InCallBack;
		public Action<PlayerControl> OutCallBack;
		public Action<PlayerControl> clickCallBack;

		public bool isMe = false;
		public GameObject nickName;
		public int playerIndex = 0;
		
		public int playerChooseIndex = -1;
		public PlayerState state = PlayerState.None;
		public bool canMove = false;
		public PlayerBean bean;
		
		public Animator animator;

		public void Update()
		{

		}

		public void Down()
		{
			// Every handler is optional, and an unassigned one makes the event do nothing.
			if (InCallBack != null)
			{
				InCallBack(this);
			}
		}


		public void Enter()
		{
			if (InCallBack != null)
			{
				InCallBack(this);
			}
		}
		public void Exit()
		{
			if (OutCallBack != null)
			{
				OutCallBack(this);
			}
		}
		public void Up()
		{
			if (OutCallBack != null)
			{
				OutCallBack(this);
			}
		}
        public void Click()
        {
            if (clickCallBack != null)
            {
				clickCallBack(this);
            }
        }
	}

}
