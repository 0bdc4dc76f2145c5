/*
 * Shifts named UI elements under a root transform sideways for a wider screen. The quit button,
 * the three player panels and the voice panel move right, while the build-card bar and the chat
 * button move left. Each element is found by its hierarchy path and skipped when absent, so the
 * method works on scenes that lack some of them. Most shifts add to the current anchored position,
 * so calling it twice doubles them.
 */
using UnityEngine;

public class Cita_FitScene : MonoBehaviour {

	public  static void FitiPhoneX(Transform transform){
		

		Transform BtnQuit =  transform.Find("PanelTop/BtnQuit");
		if(BtnQuit != null){
			// The object found at this path must carry a RectTransform, or reading its position
			// fails.
			RectTransform btnRect = BtnQuit.GetComponent<RectTransform>();
			btnRect.anchoredPosition = new Vector2(btnRect.anchoredPosition.x + 30.0f,btnRect.anchoredPosition.y);
		}

		Transform PanelPlayer1 =  transform.Find("PanelPlayers/PanelPlayer1");
		if(PanelPlayer1 != null){
			RectTransform panelPlayer1Rect = PanelPlayer1.GetComponent<RectTransform>();
			panelPlayer1Rect.anchoredPosition = new Vector2(panelPlayer1Rect.anchoredPosition.x + 40.0f,panelPlayer1Rect.anchoredPosition.y);
		}

		Transform PanelPlayer2 =  transform.Find("PanelPlayers/PanelPlayer2");
		if(PanelPlayer2 != null){
			RectTransform panelPlayer2Rect = PanelPlayer2.GetComponent<RectTransform>();
			panelPlayer2Rect.anchoredPosition = new Vector2(panelPlayer2Rect.anchoredPosition.x + 40.0f,panelPlayer2Rect.anchoredPosition.y);
		}





		Transform PanelPlayer0 =  transform.Find("PanelPlayers/PanelPlayer0");
		if(PanelPlayer0 != null){
			RectTransform panelPlayer0Rect = PanelPlayer0.GetComponent<RectTransform>();
			panelPlayer0Rect.anchoredPosition = new Vector2(panelPlayer0Rect.anchoredPosition.x + 40.0f,panelPlayer0Rect.anchoredPosition.y);
		}

		//左侧按钮栏
		Transform BuildCards =  transform.Find("PanelPlayers/PanelPlayer0/Content/BuildCards");
		if(BuildCards != null){
			RectTransform btnRect = BuildCards.GetComponent<RectTransform>();
			btnRect.anchoredPosition = new Vector2(btnRect.anchoredPosition.x - 70.0f,btnRect.anchoredPosition.y);
		}
		Transform Cards =  transform.Find("PanelPlayers/PanelPlayer0/Content/Cards");
		if(Cards != null){
			RectTransform btnRect = Cards.GetComponent<RectTransform>();
			// Unlike the other elements, the hand-card area gets absolute offsets: the left edge
			// sits 444 in from its anchor, the bottom 190 up, and the right edge 480 in from the
			// right, so a repeat call leaves it unchanged.
			btnRect.offsetMin = new Vector2(444,190);
			btnRect.offsetMax = new Vector2(-480,0);
		}

		//右侧按钮栏
		Transform PanelVoice =  transform.Find("PanelVoice");
		if(PanelVoice != null){
			RectTransform panelPlayer0Rect = PanelVoice.GetComponent<RectTransform>();
			panelPlayer0Rect.anchoredPosition = new Vector2(panelPlayer0Rect.anchoredPosition.x + 60.0f,panelPlayer0Rect.anchoredPosition.y);
		}
		Transform ButtonChat =  transform.Find("ButtonChat");
		if(ButtonChat != null){
			RectTransform panelPlayer0Rect = ButtonChat.GetComponent<RectTransform>();
			panelPlayer0Rect.anchoredPosition = new Vector2(panelPlayer0Rect.anchoredPosition.x - 30.0f,panelPlayer0Rect.anchoredPosition.y);
		}



	}
}
