//资讯页广告项，adOrder为广告栏位
public class AdItemData : EnhanceScrollView.ListData
{
	/// <summary>
	/// Image address AsyncImageDownload loads into the item's RectangleImage.
	/// </summary>
	public string adImageUrl;
	public string adUrl;
	public string adContent;
}
