/*
 * Pairs a RecentOnlineUserBean with its invite selection state.
 */
using UnityEngine;

public class XPRecentOnlineUserBean
{
    public RecentOnlineUserBean bean;

    public bool isSelected = false;
}
