/*
 * A MonoBehaviour whose Start and Update bodies are empty, so it adds no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class InviteTypeDlg : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }



}
