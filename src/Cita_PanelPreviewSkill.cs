/*
 * Empty MonoBehaviour whose Start and Update hooks do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class Cita_PanelPreviewSkill : MonoBehaviour {

	void Start () {
		
	}
	
	void Update () {
		
	}
}
