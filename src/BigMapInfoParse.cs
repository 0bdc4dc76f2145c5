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
