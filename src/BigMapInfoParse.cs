using System.Collections.Generic;
using UnityEngine;

public class FlagPosInfo
{
	public int tileID;

	public int type;

	public int sequence;

	public Vector2Int pos;

	public List<int> subEdgeList;

	public List<int> grassEdgeTypeList;

	public List<int> cityOwnGrassSubEdgeList;
}
/// <summary>
/// Links one tile edge to neighbouring tiles and their edges.
/// </summary>
public class TileInfo
{
	public int nTileID;

	public int nTileEdgeID;

	/// <summary>
	/// Read alongside relateTileEdgeIDList; presumably entries pair up by index.
	/// </summary>
	public List<int> relateTileIDList;

	public List<int> relateTileEdgeIDList;
}

/// <summary>
/// The tile database of Carcassonne, read from the text asset Carcassonne/BigMapInfo: how many
/// tiles of each kind the deck holds, every flag position of every kind (indexed by its
/// sequence), and for every edge of every kind the edges of other kinds that fit it.
/// </summary>
public class BigMapInfoParse
{
	public int[] tileCountArray = new int[0];
	public List<FlagPosInfo> flagPosInfoList = new List<FlagPosInfo>();
	public List<TileInfo> tileInfoList = new List<TileInfo>();

	private class BigMapInfo
	{
		public int[] tileCount;
		public List<FlagPosData> flagPos;
		public List<TileInfo> tileInfo;
	}

	private class FlagPosData
	{
		public int tileID;
		public int type;
		public int x;
		public int y;
		public List<int> subEdgeList;
		public List<int> grassEdgeTypeList;
		public List<int> cityOwnGrassSubEdgeList;
	}

	public BigMapInfoParse()
	{
		TextAsset asset = Resources.Load<TextAsset>("Carcassonne/BigMapInfo");
		if (asset == null || string.IsNullOrEmpty(asset.text)) {
			return;
		}
		BigMapInfo info = LitJson.JsonMapper.ToObject<BigMapInfo>(asset.text);
		if (info.tileCount != null) {
			tileCountArray = info.tileCount;
		}
		if (info.flagPos != null) {
			for (int i = 0; i < info.flagPos.Count; i++) {
				FlagPosData d = info.flagPos[i];
				FlagPosInfo flagPosInfo = new FlagPosInfo();
				flagPosInfo.tileID = d.tileID;
				flagPosInfo.type = d.type;
				flagPosInfo.sequence = i;
				flagPosInfo.pos = new Vector2Int(d.x, d.y);
				flagPosInfo.subEdgeList = d.subEdgeList ?? new List<int>();
				flagPosInfo.grassEdgeTypeList = d.grassEdgeTypeList ?? new List<int>();
				flagPosInfo.cityOwnGrassSubEdgeList = d.cityOwnGrassSubEdgeList ?? new List<int>();
				flagPosInfoList.Add(flagPosInfo);
			}
		}
		if (info.tileInfo != null) {
			tileInfoList = info.tileInfo;
		}
	}

	//该种地块上所有可放旗子的位置
	public void GetFlagPosByTileID(int tileID, List<FlagPosInfo> list)
	{
		list.Clear();
		for (int i = 0; i < flagPosInfoList.Count; i++) {
			if (flagPosInfoList[i].tileID == tileID) {
				list.Add(flagPosInfoList[i]);
			}
		}
	}

	/// <summary>
	/// Appends the edges of curTileID that fit edge `edge` of tileID; kinds at or past
	/// maxTileCategory are not in play.
	/// </summary>
	public void GetTileEdgeList(int tileID, int edge, int curTileID, ref List<int> tileEdgeList, int maxTileCategory)
	{
		if (tileID < 0 || tileID >= maxTileCategory || curTileID < 0 || curTileID >= maxTileCategory) {
			return;
		}
		for (int i = 0; i < tileInfoList.Count; i++) {
			TileInfo tileInfo = tileInfoList[i];
			if (tileInfo.nTileID != tileID || tileInfo.nTileEdgeID != edge) {
				continue;
			}
			for (int k = 0; k < tileInfo.relateTileIDList.Count && k < tileInfo.relateTileEdgeIDList.Count; k++) {
				if (tileInfo.relateTileIDList[k] == curTileID) {
					tileEdgeList.Add(tileInfo.relateTileEdgeIDList[k]);
				}
			}
		}
	}
}
