/*
 * Plays gift animations on the scene object named Canvas: each call spawns the prefab for a gift
 * id, moves it from a start to an end position, swaps its sprite to the end icon, scales it up and
 * destroys it. Running send and receive tweens are kept per spawned object in two dictionaries, so
 * the Stop methods can kill them and destroy the objects early. Instance() creates the single
 * shared instance on first use, so every caller shares both dictionaries.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;

public class GiftAnimUtil
{
    private static GiftAnimUtil instance = null;
    /// <summary>
    /// Keyed by the spawned gift object; entries leave in the tween completion callbacks or when a
    /// Stop method clears them.
    /// </summary>
    private Dictionary<GameObject, Tweener> dicReceive = new Dictionary<GameObject, Tweener>();
    private Dictionary<GameObject, Tweener> dicSend = new Dictionary<GameObject, Tweener>();
    /// <summary>
    /// Highest gift id; ids outside 1 to 8 play nothing, and id n loads the Resources prefab whose
    /// name ends in n.
    /// </summary>
    const int gift_maxnum = 8;
    public static GiftAnimUtil Instance()
    {
        if (instance == null)
        {
            instance = new GiftAnimUtil();
        }
        return instance;
    }

    public void PlaySendGiftAnim(Vector3 startPosition, Vector3 endposition, int giftid)
    {
        if (giftid < 1 || giftid > GiftAnimUtil.gift_maxnum)
        {
            return;
        }

        //加载礼物的prefab
        GameObject imagegift = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Gift/ImageGift" + giftid));
        Image giftIIcon = imagegift.GetComponent<Image>();
        giftIIcon.sprite = imagegift.GetComponent<AnimGiftEffect>().startIcon;
        imagegift.transform.SetParent(GameObject.Find("Canvas").transform);
        Transform cavans = GameObject.Find("Canvas").transform;
        // Example: a prefab scale of 1 under a canvas scaled 0.5 ends at a local scale of 0.5.
        imagegift.transform.localScale = new Vector3(imagegift.transform.localScale.x * cavans.localScale.x,
                                                    imagegift.transform.localScale.y * cavans.localScale.y,
                                                    imagegift.transform.localScale.z * cavans.localScale.z);
        imagegift.transform.position = startPosition;

        Tweener twerSend = null;

        // A two-second straight move; when it ends, the sprite swaps to endIcon and the gift grows
        // to 1.5 over one second before being destroyed. The entry leaves dicSend when the move
        // ends, so StopSendGiftAnim no longer reaches the gift during the scale-up.
        twerSend = imagegift.transform.DOMove(endposition, 2).OnComplete(() =>
        {
            Image giftIIcon1 = imagegift.GetComponent<Image>();
            giftIIcon1.sprite = imagegift.GetComponent<AnimGiftEffect>().endIcon;

            giftIIcon1.transform.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 1).OnComplete(() =>
            {
                GameObject.Destroy(imagegift);
            });
            if (dicSend.Count > 0)
            {
                dicSend.Remove(imagegift);
            }
        });

        dicSend.Add(imagegift, twerSend);
    }


    public void PlayReceiveGiftAnim(Vector3 startPosition, Vector3 endposition, int giftid)
    {


        if (giftid < 1 || giftid > GiftAnimUtil.gift_maxnum)
        {
            return;
        }
        Tweener twerReceive = null;

        //加载礼物的prefab
        GameObject imagegift = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Gift/ImageGift" + giftid));
        Image giftIIcon = imagegift.GetComponent<Image>();
        giftIIcon.sprite = imagegift.GetComponent<AnimGiftEffect>().startIcon;
        imagegift.transform.SetParent(GameObject.Find("Canvas").transform);
        Transform cavans = GameObject.Find("Canvas").transform;
        imagegift.transform.localScale = new Vector3(imagegift.transform.localScale.x * cavans.localScale.x,
                                                    imagegift.transform.localScale.y * cavans.localScale.y,
                                                    imagegift.transform.localScale.z * cavans.localScale.z);
        imagegift.transform.position = startPosition;


        Vector3[] roadMap = new Vector3[3];
        roadMap[0] = startPosition;

        roadMap[2] = endposition;
        // When start and end coincide there is no path: the gift only swaps to endIcon, scales up
        // and is destroyed.
        if (endposition == startPosition)
        {
            //还原为原来大小
            Image giftIIcon2 = imagegift.GetComponent<Image>();
            giftIIcon2.sprite = imagegift.GetComponent<AnimGiftEffect>().endIcon;
            twerReceive = giftIIcon2.transform.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 1).SetEase
                                       (Ease.InQuad).OnComplete(() =>
                                       {
                                           GameObject.Destroy(imagegift);
                                           if (dicReceive.Count > 0)
                                           {
                                               dicReceive.Remove(imagegift);
                                           }
                                       });

            dicReceive.Add(imagegift, twerReceive);
            return;
        }

        else if (endposition.y - startPosition.y == 0)
        {
            // Horizontal paths bend through a midpoint raised 100 canvas-scaled units; start
            // (0,0), end (200,0) and canvas scale 1 give the control point (100,100).
            roadMap[1] = new Vector3(startPosition.x + (endposition.x - startPosition.x) / 2, startPosition.y + 100 * cavans.localScale.y, startPosition.z);
        }
        else if ((endposition.x - startPosition.x) == 0)
        {
            // Vertical paths bend through a point 100 canvas-scaled units to the right of the
            // midpoint.
            roadMap[1] = new Vector3(startPosition.x + 100 * cavans.localScale.x, startPosition.y + (endposition.y - startPosition.y) / 2, startPosition.z);
        }
        else
        {
            // Diagonal paths use the plain midpoint, so the curve follows the straight line
            // between the ends.
            roadMap[1] = new Vector3(startPosition.x + (endposition.x - startPosition.x) / 2, startPosition.y + (endposition.y - startPosition.y) / 2, startPosition.z);
        }

        // A two-second Catmull-Rom path through the three points at resolution 10; unlike the send
        // animation, the entry leaves dicReceive only after the scale-up, so a stop call covers
        // the whole animation.
        twerReceive = imagegift.transform.DOPath(roadMap, 2, PathType.CatmullRom, PathMode.Full3D, 10).SetLoops(1, LoopType.Yoyo)
            .SetEase(Ease.InQuad).OnComplete(() =>
            {
                //还原为原来大小
                Image giftIIcon1 = imagegift.GetComponent<Image>();
                giftIIcon1.sprite = imagegift.GetComponent<AnimGiftEffect>().endIcon;

                giftIIcon1.transform.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 1).OnComplete(() =>
                {
                    GameObject.Destroy(imagegift);
                    if (dicReceive.Count > 0)
                    {
                        dicReceive.Remove(imagegift);
                    }
                });


            });

        dicReceive.Add(imagegift, twerReceive);
    }
    public void StopReceiveGiftAnim()
    {
        if (dicReceive == null || dicReceive.Count <= 0)
        {
            return;
        }
        // DOTween's Kill does not run OnComplete unless asked to, so the dictionary is not changed
        // while its keys are enumerated; Clear then drops every entry.
        foreach (GameObject obj in dicReceive.Keys)
        {
            dicReceive[obj].Kill();
            GameObject.Destroy(obj);
        }
        dicReceive.Clear();
    }
    public void StopSendGiftAnim()
    {
        if (dicSend == null || dicSend.Count <= 0)
        {
            return;
        }
        foreach (GameObject obj in dicSend.Keys)
        {
            dicSend[obj].Kill();
            GameObject.Destroy(obj);
        }
        dicSend.Clear();
    }
    /// <summary>
    /// Kills and destroys both sets of gifts like the two Stop methods, without returning early
    /// when one dictionary is empty.
    /// </summary>
    public void StopAllAnim()
    {
        if (dicSend != null && dicSend.Count > 0)
        {
            foreach (GameObject obj in dicSend.Keys)
            {
                dicSend[obj].Kill();
                GameObject.Destroy(obj);
            }
        }
        if (dicReceive != null && dicReceive.Count > 0)
        {
            foreach (GameObject obj in dicReceive.Keys)
            {
                dicReceive[obj].Kill();
                GameObject.Destroy(obj);
            }
        }
        dicSend.Clear();
        dicReceive.Clear();
    }



}
