/*
 * Carousel item that, when clicked, opens a web view on the main panel with its ad's URL and
 * content.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyUGUIEnhanceItem : EnhanceItem
{
	RawImage rawImage;

    protected override void OnStart()
    {
		rawImage = GetComponent<RawImage> ();
    }

	public void OnClickUGUIButton()
	{
        // m_data must hold an AdItemData, or the cast throws.
        AdItemData data = (AdItemData)m_data;
		UIRootManager.Instance.CreatWebView(UIRootManager.Instance.transMainPanel,data.adUrl, data.adContent);
    }

	public override void SetSelectState(bool isCenter)
	{
		if (rawImage == null)
		{
			rawImage = GetComponent<RawImage>();
		}
    }
}
