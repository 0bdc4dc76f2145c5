/*
 * Keeps the match settings in one shared object that is created on first request, and provides
 * scene controls that keep a screen-space label over a world object each frame and pass clicks to
 * a callback their owner assigns. PlayerControl also holds the player's data and the state of the
 * current action, which ResetActionBean returns to its starting values.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Bricks {
	#region GameSettingControl
	/// <summary>
	/// Instance() creates the single object on its first call and returns that same object
	/// afterwards; the private constructor leaves Instance() as the only way to obtain one.
	/// </summary>
	public class GameSettingControl {
		public string title;
		public int timeout;
		public GameMode mode = GameMode.Guide;
		public int playerNum = 2;
		static GameSettingControl settingControl;
		private GameSettingControl () {
		}
		public static GameSettingControl Instance() {
			if (settingControl == null) {
				settingControl = new GameSettingControl ();
			}
			return settingControl;
		}
	}
	#endregion
	#region UI
	public class HomeControl : AlvaraBaseControl {
		public int homeIndex;
		public GameObject homeInfo;
		public System.Action<HomeControl> clickCallBack;
		public GameObject watchPoint;
		/// <summary>
		/// Each frame, converts a point above this object to screen coordinates and moves homeInfo
		/// there: 1.2 units up for home index 0 and 1 unit up for every other index.
		/// </summary>
		void Update() {
			if (homeInfo != null) {
				Vector3 point = transform.position;
				if (homeIndex == 0) {
					point.y += 1.2f;
				} else {
					point.y += 1;
				}
				homeInfo.transform.position = MainCamera.WorldToScreenPoint(point);
			}
		}
		/// <summary>
		/// Does nothing while no callback is assigned; otherwise passes this control to the
		/// callback.
		/// </summary>
		public void Click() {
			if (clickCallBack != null) {
				clickCallBack (this);
			}
		}
	}

	public class InfoControl : MonoBehaviour {
		public UnityEngine.UI.Image num;
		public CircleImage headIcon;
		public UnityEngine.UI.Image score1;
		public UnityEngine.UI.Image score2;
		public UnityEngine.UI.Image score3;

		public PlayerControl playerControl;
		public System.Action<PlayerControl> clickCallBack;
		/// <summary>
		/// Passes the linked playerControl to the callback, not this info panel.
		/// </summary>
		public void ClickPlayer() {
			if (clickCallBack != null) {
				clickCallBack (playerControl);
			}
		}
	}
	#endregion
	#region PlayerControl
	public class PlayerControl : AlvaraBaseControl {
		public PlayerBean playerBean = new PlayerBean ();
		public UserActionBean actionBean = new UserActionBean ();
		public bool isNextStart; 
		public bool isJustGetNextStartFlag;
		public int addScore;

		public Vector3 position_Idle;
		public Quaternion rotate_Idle;
		public Transform transform_Aim;
		public Animator animator;

		void Start() {
			// Records the starting rotation as the idle rotation.
			rotate_Idle = transform.rotation;
		}

		public GameObject nickName;
		/// <summary>
		/// Same screen-space tracking as HomeControl, with the nickname placed 0.8 units above the
		/// player.
		/// </summary>
		void Update() {
			if (nickName != null) {
				Vector3 point = transform.position;
				point.y += 0.8f;
				Vector3 point1 = MainCamera.WorldToScreenPoint(point);
				nickName.transform.position = point1;
			}
		}
		public System.Action<PlayerControl> clickCallBack;
		public void ClickPlayer() {
			if (clickCallBack != null) {
				clickCallBack (this);
			}
		}

		void OnDestroy() {
			animator.StopPlayback ();
		}

		/// <summary>
		/// Assigns new lists instead of clearing the old ones, so any code still holding the
		/// previous lists keeps their contents. brakeColor and putLine go back to -1.
		/// </summary>
		public void ResetActionBean() {
			isJustGetNextStartFlag = false;
			actionBean.dish = null;
			actionBean.dishBrakes = new List<GameObject> ();
			actionBean.dishBrakeBeans = new List<BrakeBean> ();
			actionBean.brakeColor = -1;
			actionBean.brakes_put = new List<GameObject> ();
			actionBean.putLine = -1;
		}
	}
	#endregion
}
