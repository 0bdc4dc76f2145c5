/*
 * Holds the shared state of a match in a lazily created singleton: card lists, round and day
 * counters, per-turn flags and the current command. Several setters change the UI. Canoperate
 * shows or hides the L_Canoperate layer. GoodlayCallRole turns clicks off or on for the cap
 * pieces. The moved and skill flags enable the end-round button once both are true. Setting
 * CurrentRound clears both flags. _chessTrans and _mapScript must be assigned before those setters
 * run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class MrJack_GameDefaultManager {
	
	/// <summary>
	/// Because this field is public, code that assigns it directly skips the list setup done in
	/// Instance.
	/// </summary>
	public static MrJack_GameDefaultManager _instance;

	static public Transform _mapTrans;

	static public Transform _chessTrans;

	static public Transform _routeTrans;

	public GameObject _UIGamePanel;


	[HideInInspector]
	public MrJack_Map _mapScript;

	//角色卡片 不只是杰克~~
	List<ChessUnitKind> _roleChessList;

	[HideInInspector]
	public List<ChessUnitKind> _oddRoundCardList;

	[HideInInspector]
	public List<ChessUnitKind> _evenRoundCardList;

	[HideInInspector]
	public ChessUnitKind _jackChessUnitKind;

	[HideInInspector]
	public RoleKind _roleKind;

	[HideInInspector]
	public List<Transform> _John_H_WastonExposeList;

	public MrJack_GameDefaultManager(){
		
	}

	[HideInInspector]
	public int _totalSteps=3;

	[HideInInspector]
	public bool _usingSkillFirst=true;
	public bool _lastRoundExposeFlag=true;

	/// <summary>
	/// It starts at 1, the value at which Canoperate hides the layer.
	/// </summary>
	private int _canoperate=1;
	[HideInInspector]
	public int _John_H_WastonAngle=30;//约翰每次转的角度.


	/// <summary>
	/// Both counters start at -1, before any round or day has been set.
	/// </summary>
	private int _currentRound=-1;
	public int _currentDay=-1;
	[HideInInspector]
	public bool _gullExchangeRole;//海鸥标记.

	bool _goodlayCallRole;
	bool _roleChessAlreadyMoved;
	bool _roleSkillAlreadyUsed;
	CMD _player_CMD;

	/// <summary>
	/// The first read creates the instance and its three lists; _roleChessList is created on demand
	/// in RoleChessList.
	/// </summary>
	public static MrJack_GameDefaultManager Instance{
		get{
			if(_instance==null){
				_instance=new MrJack_GameDefaultManager();
				_instance._oddRoundCardList=new List<ChessUnitKind>();
				_instance._evenRoundCardList=new List<ChessUnitKind>();
				_instance._John_H_WastonExposeList=new List<Transform>();
			}
			return _instance;
		}
		set{ 
			_instance=value; 
		}
	}

	public List<ChessUnitKind> RoleChessList
	{
		get{ 
			if(_roleChessList==null){
				_roleChessList=new List<ChessUnitKind>();
			}
			return _roleChessList;
		}
	}

	internal bool isRobotRoom;

	public int Canoperate
	{
		get{ return _canoperate;}
		set{ 
			_canoperate=value;
			if (value == 1) {
				MrJack_PanelMainUIController.Instance.HideLayer (MrJack_PanelMainUIController.UILayer.L_Canoperate);
			} else {
				MrJack_PanelMainUIController.Instance.ShowLayer (MrJack_PanelMainUIController.UILayer.L_Canoperate);
			}
		}

	}

	public bool GoodlayCallRole
	{
		get{
			return _goodlayCallRole;
		}
		set{
			_goodlayCallRole=value;
			if(value){
				foreach(Transform child in _chessTrans){
					// Children are matched by name, so the pieces must be named after
					// ChessUnitKind.cap0 and cap1.
					if(child.name==ChessUnitKind.cap0.ToString()||child.name==ChessUnitKind.cap1.ToString()){
						child.GetComponent<Image> ().raycastTarget=false;
					}
				}

			}else{
				foreach(Transform child in _chessTrans){
					if(child.name==ChessUnitKind.cap0.ToString()||child.name==ChessUnitKind.cap1.ToString()){
						child.GetComponent<Image> ().raycastTarget=true;
					}
				}
			}
		}
	}

	public bool RoleChessAlreadyMoved
	{
		get{
			return _roleChessAlreadyMoved;
		}
		set{
			_roleChessAlreadyMoved=value;
			// The button is enabled when the second of the two flags is set true, unless PanelMask
			// is active; setting a flag to false never disables it.
			if(_roleSkillAlreadyUsed && value&&!MrJack_PanelMainUIController.Instance.PanelMask.gameObject.activeSelf){
				_mapScript.EndRoundBtnEnable();
			}
		}
	}

	public bool RoleSkillAlreadyUsed
	{
		get{
			return _roleSkillAlreadyUsed;
		}
		set{
			_roleSkillAlreadyUsed=value;
			if(_roleChessAlreadyMoved && value&&!MrJack_PanelMainUIController.Instance.PanelMask.gameObject.activeSelf){
				_mapScript.EndRoundBtnEnable();
			}

		}
	}

	public CMD Player_CMD
	{
		get{
			return _player_CMD;
		}
		set{
			_player_CMD = value;
			// Only the five choose commands change a list title; the other cases only store the
			// value.
			switch(_player_CMD){
			case (CMD.system_allocation_role):{
				}break;
			case (CMD.jack_choose_card):{
				}break;
			case (CMD.showJackCard):{
					break;
				}
			case (CMD.system_allocation_card):{
					break;
				}
			case (CMD.detective_choose_firstcard): {
					MrJack_UICardListController.Instance._roleCardListScript.ChangeTitleWithCMD(CMD.detective_choose_firstcard);
					break;
				}
			case (CMD.detective_choose_secondcard): {
					MrJack_UICardListController.Instance._roleCardListScript.ChangeTitleWithCMD(CMD.detective_choose_secondcard);
					break;
				}
			case (CMD.jack_choose_firstcard): {
					MrJack_UICardListController.Instance._roleCardListScript.ChangeTitleWithCMD(CMD.jack_choose_firstcard);
					break;
				}
			case (CMD.jack_choose_secondcard): {
					MrJack_UICardListController.Instance._roleCardListScript.ChangeTitleWithCMD(CMD.jack_choose_secondcard);
					break;
				}
			case (CMD.holmes_choose_innocent): {
					MrJack_UICardListController.Instance._innocentCardListScript.ChangeTitleWithCMD(CMD.holmes_choose_innocent);
					break;
				}
			default: {
					break;
				}
			}


		}
	}

	public int CurrentRound
	{
		get{ return _currentRound;}
		set{
			_currentRound=value;
			// Resets the flags through Instance rather than this object, and only those that are
			// true.
			if(Instance.RoleChessAlreadyMoved)Instance.RoleChessAlreadyMoved = false;
			if(Instance.RoleSkillAlreadyUsed)Instance.RoleSkillAlreadyUsed = false;
		}
	}

	public int CurrentDay
	{
		get{ return _currentDay;}
		set{
			_currentDay=value;
		}
	}
}
