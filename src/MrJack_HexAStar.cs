/*
 * Computes where a chess piece may move, highlights those map tiles and reports the result to the
 * room over the network. SearchRoute finds the tile under the piece by matching coordinates. For
 * object pieces it then lists free wells, light holders or police-board holders. For person pieces
 * it walks GetNeighborList outward up to three steps, or four for Miss_Stealthy. Each chosen tile
 * goes through HighlightImage, which makes it clickable and adds a marker under _routeTrans, and
 * the static ClearHighlightImage undoes that for the whole map. chess and map_trans must be
 * assigned before SearchRoute runs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
public class MrJack_HexAStar
{
    /// <summary>
    /// The piece being moved; GetNeighborList, HighlightImage and both send methods read it, so it
    /// must be set even when the RouteForm constructor is used.
    /// </summary>
    public GameObject chess;
    /// <summary>
    /// Parent whose children are the map tiles; each child is expected to carry a MrJack_MapUnit.
    /// </summary>
    public Transform map_trans;
    /// <summary>
    /// Scratch list of tiles reached by the person search; rebuilt at the start of every
    /// SearchRoute and whittled down while the step lists are built.
    /// </summary>
    public List<Transform> team;
    public MrJack_MapUnit current_mapUnit;
    private Transform current_mapTrans;
    /// <summary>
    /// Reachable tiles split by step count from the start; filled only for person pieces, and
    /// _fourthSteps is assigned only for Miss_Stealthy, so otherwise it keeps whatever an earlier
    /// search left.
    /// </summary>
    public List<Transform> _firstSteps;
    public List<Transform> _secondSteps;
    public List<Transform> _thirdSteps;
    public List<Transform> _fourthSteps;
    /// <summary>
    /// In GetNeighborList only jackForm can enter escape routes; in SearchRoute only detectiveForm
    /// offers tiles that a role already stands on.
    /// </summary>
    public RouteForm routeForm;
    public MrJack_HexAStar() { }
    /// <summary>
    /// Picks routeForm from the local player's role: a detective gets detectiveForm for any piece,
    /// while Jack gets jackForm only for the piece whose kind matches _jackChessUnitKind and
    /// defaultForm for the rest. When _jackChessUnitKind is Default, or the role is neither,
    /// routeForm keeps the enum's default value.
    /// </summary>
    public MrJack_HexAStar(GameObject chess)
    {
        if (MrJack_GameDefaultManager.Instance._jackChessUnitKind != ChessUnitKind.Default)
        {
            // detective form
            if (MrJack_GameDefaultManager.Instance._roleKind == RoleKind.Detective)
            {
                routeForm = RouteForm.detectiveForm;
            }
            // jack form
            else if (MrJack_GameDefaultManager.Instance._roleKind == RoleKind.Jack)
            {
                if(MrJack_GameDefaultManager.Instance._jackChessUnitKind == chess.GetComponent<MrJack_ChessUnit>().chessUnitKind)
                {
                    routeForm = RouteForm.jackForm;
                }
                else{
                    routeForm = RouteForm.defaultForm;
                }
            }
        }
        this.chess = chess;
    }
    /// <summary>
    /// Sets only routeForm; chess and map_trans stay unassigned and must be filled in before
    /// SearchRoute or GetNeighborList run.
    /// </summary>
    public MrJack_HexAStar(RouteForm routeForm)
    {
        this.routeForm = routeForm;
    }
    public void SearchRoute()
    {
        team = new List<Transform>();            // record transform
        MrJack_ChessUnit chessManagerScript = chess.GetComponent<MrJack_ChessUnit>();
        // If several tiles share the piece's coordinates the last one wins; if none do,
        // current_mapUnit and current_mapTrans keep their previous values.
        foreach (Transform child in map_trans)  // find the chess current map
        {
            MrJack_MapUnit childScript = child.gameObject.GetComponent<MrJack_MapUnit>();
            if (childScript.mapUnitXYZ == chessManagerScript.chessUnitXYZ)
            {
                current_mapUnit = childScript;
                current_mapTrans = child;
            }
        }
        switch (chessManagerScript.chessUnitKind)
        {
            // The targets are every well with nothing put on it, whatever the distance, and a role
            // standing on such a well is flagged _canMoveOn so it can be clicked too.
            case ChessUnitKind.cap0:
            case ChessUnitKind.cap1:
                List<Transform> well_trans = new List<Transform>();
                foreach (Transform child in map_trans)
                {
                    MrJack_MapUnit childScript = child.gameObject.GetComponent<MrJack_MapUnit>();
                    if (childScript.mapUnitKind == MapUnitKind.Well && childScript._putOnObject == null)
                    {
                        well_trans.Add(child);
                        HighlightImage(child, childScript);
                        if (childScript._standOnRole != null)
                        {
                            childScript._standOnRole.GetComponent<MrJack_ChessUnit>()._canMoveOn = true;
                        }
                    }
                }
                SendSearch_thing_resultMessage(well_trans);
                break;
            // Light pieces may go to any light holder with nothing put on it.
            case ChessUnitKind.light1:
            case ChessUnitKind.light2:
            case ChessUnitKind.light3:
            case ChessUnitKind.light4:
            case ChessUnitKind.light5:
            case ChessUnitKind.light6:
                List<Transform> holder_trans = new List<Transform>();
                foreach (Transform child in map_trans)
                {
                    MrJack_MapUnit childScript = child.GetComponent<MrJack_MapUnit>();
                    if (childScript.mapUnitKind == MapUnitKind.LightHolder && childScript._putOnObject == null)
                    {
                        holder_trans.Add(child);
                        HighlightImage(child, childScript);
                        if (childScript._putOnObject != null)
                        {
                            childScript._putOnObject.GetComponent<MrJack_ChessUnit>()._canMoveOn = true;
                        }
                    }
                }
                SendSearch_thing_resultMessage(holder_trans);
                break;
            // Police boards may go only to holders whose put-on object exists but is inactive.
            case ChessUnitKind.PoliceBoardA:
            case ChessUnitKind.PoliceBoardB:
                List<Transform> policeBoardHolder_trans = new List<Transform>();
                foreach (Transform child in map_trans)
                {
                    MrJack_MapUnit childScript = child.GetComponent<MrJack_MapUnit>();
                    if (childScript.mapUnitKind == MapUnitKind.PoliceBoardHolder && childScript._putOnObject != null)
                    {
                        if (childScript._putOnObject.activeSelf == false)
                        {
                            policeBoardHolder_trans.Add(child);
                            HighlightImage(child, childScript);
                        }
                    }
                }
                SendSearch_thing_resultMessage(policeBoardHolder_trans);
                break;
            // person search
            case ChessUnitKind.Sherlock_Holmes:
            case ChessUnitKind.John_H_Watson:
            case ChessUnitKind.Sergeant_Goodley:
            case ChessUnitKind.John_Smith:
            case ChessUnitKind.Inspector_Lestrade:
            case ChessUnitKind.Miss_Stealthy:
            case ChessUnitKind.Sir_William_Gull:
            case ChessUnitKind.Jeremy_Bert:
                // Each Remove takes the tiles of the current path out of the next neighbor list,
                // so a walk does not revisit them, but the start tile is never removed. That is
                // why it is dropped from team afterwards. team collects every tile met, without
                // duplicates.
                _firstSteps = new List<Transform>();
                _secondSteps = new List<Transform>();
                _thirdSteps = new List<Transform>();
                List<Transform> neighbor_trans_list = GetNeighborList(current_mapUnit);
                foreach (Transform trans in neighbor_trans_list)
                {
                    MrJack_MapUnit trans_mapUnit = trans.gameObject.GetComponent<MrJack_MapUnit>();
                    List<Transform> trans_neighbor_trans_list = GetNeighborList(trans_mapUnit);
                    trans_neighbor_trans_list.Remove(trans);

                    if (!team.Contains(trans))
                    {
                        team.Add(trans);
                    }
                    foreach (Transform trans_1 in trans_neighbor_trans_list)
                    {
                        MrJack_MapUnit trans_mapUnit_1 = trans_1.gameObject.GetComponent<MrJack_MapUnit>();
                        List<Transform> trans_neighbor_trans_list_1 = GetNeighborList(trans_mapUnit_1);
                        trans_neighbor_trans_list_1.Remove(trans);
                        trans_neighbor_trans_list_1.Remove(trans_1);

                        if (!team.Contains(trans_1))
                        {
                            team.Add(trans_1);
                        }
                        foreach (Transform trans_2 in trans_neighbor_trans_list_1)
                        {
                            MrJack_MapUnit trans_mapUnit_2 = trans_2.gameObject.GetComponent<MrJack_MapUnit>();
                            if (!team.Contains(trans_2))
                            {

                                team.Add(trans_2);
                            }
                            // Only Miss_Stealthy expands a fourth ring, from each third-step tile.
                            if (chessManagerScript.chessUnitKind == ChessUnitKind.Miss_Stealthy)
                            {
                                List<Transform> trans_neighbor_trans_list_2 = GetNeighborList(trans_mapUnit_2);
                                trans_neighbor_trans_list_2.Remove(trans);
                                trans_neighbor_trans_list_2.Remove(trans_1);
                                trans_neighbor_trans_list_2.Remove(trans_2);
                                foreach (Transform trans_3 in trans_neighbor_trans_list_2)
                                {
                                    if (!team.Contains(trans_3))
                                    {

                                        team.Add(trans_3);
                                    }

                                }
                            }
                        }
                    }
                }

                // A walk can lead back onto the piece's own tile, so that tile is dropped before
                // filtering.
                if (team.Contains(current_mapTrans))
                {
                    team.Remove(current_mapTrans);
                }
                int counter = 0;
                List<Transform> clearTrans = new List<Transform>();
                for (int i = 0; i < team.Count; i++)
                {
                    MapUnitKind currentMapUnitKind = team[i].GetComponent<MrJack_MapUnit>().mapUnitKind;
                    // && binds tighter than ||, so a tile passes when no role stands on it, or
                    // always under detectiveForm, where occupied tiles stay selectable.
                    if (team[i].GetComponent<MrJack_MapUnit>()._standOnRole == null && routeForm != RouteForm.detectiveForm || routeForm == RouteForm.detectiveForm)
                    {
                        MrJack_MapUnit mapUnit = team[i].GetComponent<MrJack_MapUnit>();
                        // only miss stealthy can move here
                        if (chessManagerScript.chessUnitKind == ChessUnitKind.Miss_Stealthy)
                        {
                            if (currentMapUnitKind == MapUnitKind.Well ||
                            currentMapUnitKind == MapUnitKind.SpaceArea ||
                            currentMapUnitKind == MapUnitKind.EscapeRoute)
                            {
                                clearTrans.Add(team[i]);
                                // An escape route stays in the result and marks pieces on it
                                // movable, but a local detective player gets no highlight drawn
                                // for it.
                                if(currentMapUnitKind == MapUnitKind.EscapeRoute && MrJack_GameDefaultManager.Instance._roleKind == RoleKind.Detective)
                                {

                                }
                                else
                                {
                                    HighlightImage(team[i], mapUnit);
                                }
                                // A standing role takes precedence over a put-on object, so at
                                // most one piece per tile gets _canMoveOn.
                                if (mapUnit._standOnRole != null)
                                {
                                    mapUnit._standOnRole.GetComponent<MrJack_ChessUnit>()._canMoveOn = true;
                                }
                                else if (mapUnit._putOnObject != null)
                                {
                                    mapUnit._putOnObject.GetComponent<MrJack_ChessUnit>()._canMoveOn = true;
                                }
                                counter++;
                            }
                        }
                        else
                        {
                            clearTrans.Add(team[i]);
                            if(currentMapUnitKind == MapUnitKind.EscapeRoute && MrJack_GameDefaultManager.Instance._roleKind == RoleKind.Detective)
                            {

                            }
                            else
                            {
                                HighlightImage(team[i], mapUnit);
                            }
                            if (mapUnit._standOnRole != null)
                            {
                                mapUnit._standOnRole.GetComponent<MrJack_ChessUnit>()._canMoveOn = true;
                            }
                            else if (mapUnit._putOnObject != null)
                            {
                                mapUnit._putOnObject.GetComponent<MrJack_ChessUnit>()._canMoveOn = true;
                            }
                            counter++;
                        }
                    }
                }
                // Only the filtered tiles are reported to the room; the step lists below are built
                // from the unfiltered team, occupied tiles included.
                SendSearch_route_resultMessage(clearTrans);

                // Tiles next to the start become first steps and leave team; of the rest, tiles
                // next to any first step become second steps. A tile next to several first steps
                // is added to _secondSteps once for each of them.
                foreach (Transform trans in team)
                {
                    if (GetNeighborList(current_mapTrans.GetComponent<MrJack_MapUnit>()).Contains(trans))
                    {
                        _firstSteps.Add(trans);
                    }
                }
                team.RemoveAll(_firstSteps.Contains);
                foreach (Transform trans in team)
                {
                    foreach (Transform trans_1 in _firstSteps)
                    {
                        if (GetNeighborList(trans_1.GetComponent<MrJack_MapUnit>()).Contains(trans))
                        {
                            _secondSteps.Add(trans);
                        }
                    }
                }
                team.RemoveAll(_secondSteps.Contains);

                // For other pieces whatever is left is the third ring, and _thirdSteps becomes the
                // same list object as team. Miss_Stealthy repeats the adjacency test once more and
                // leaves the rest as _fourthSteps.
                if (chessManagerScript.chessUnitKind != ChessUnitKind.Miss_Stealthy)
                {
                    _thirdSteps = team;
                }
                else
                {
                    foreach (Transform trans in team)
                    {
                        foreach (Transform trans_1 in _secondSteps)
                        {
                            if (GetNeighborList(trans_1.GetComponent<MrJack_MapUnit>()).Contains(trans))
                            {
                                _thirdSteps.Add(trans);
                            }
                        }
                    }
                    team.RemoveAll(_thirdSteps.Contains);
                    _fourthSteps = team;
                }
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Starts from the tile's stored neighborsList and drops blocked entries. When the start is a
    /// well, a cap (object named cap0 or cap1) on it or on a neighboring well blocks that
    /// well-to-well link. An escape route is open only in jackForm, after day 1, while
    /// _lastRoundExposeFlag is clear and no active police board lies within a summed coordinate
    /// difference below 10. Finally, pieces other than Miss_Stealthy keep only open space, wells
    /// and escape routes, while Miss_Stealthy keeps every tile that survived.
    /// </summary>
    public List<Transform> GetNeighborList(MrJack_MapUnit search_current_mapUnit)
    {
        List<Transform> list = new List<Transform>();
        MrJack_ChessUnit chess_ManagerScript = chess.GetComponent<MrJack_ChessUnit>();
        foreach (Transform child in search_current_mapUnit.neighborsList)
        {
            MrJack_MapUnit childScript = child.GetComponent<MrJack_MapUnit>();
            if (search_current_mapUnit.mapUnitKind == MapUnitKind.Well)
            {
                if (search_current_mapUnit._putOnObject)
                {
                    GameObject child_putOnObject = search_current_mapUnit._putOnObject;
                    if (child_putOnObject.name == "cap0" || child_putOnObject.name == "cap1")
                    {
                        if (childScript.mapUnitKind == MapUnitKind.Well)
                        {
                            continue;
                        }
                    }
                }
                if (childScript._putOnObject && childScript.mapUnitKind == MapUnitKind.Well)
                {
                    GameObject child_putOnObject = childScript._putOnObject;
                    if (child_putOnObject.name == "cap0" || child_putOnObject.name == "cap1")
                    {
                        continue;
                    }
                }
            }
            if (childScript.mapUnitKind == MapUnitKind.EscapeRoute)
            {
                if (routeForm != RouteForm.jackForm)
                {
                    continue;
                }
                if (MrJack_GameDefaultManager.Instance.CurrentDay <= 1)
                {
                    continue;
                }
                if (MrJack_GameDefaultManager.Instance._lastRoundExposeFlag)
                {
                    continue;
                }
                bool policeBoardFind = false;
                foreach (Transform chess_trans in MrJack_GameDefaultManager._chessTrans)
                {
                    MrJack_ChessUnit chess_scritp = chess_trans.GetComponent<MrJack_ChessUnit>();
                    if (chess_scritp.chessUnitKind == ChessUnitKind.PoliceBoardA ||
                    chess_scritp.chessUnitKind == ChessUnitKind.PoliceBoardB)
                    {
                        // Positions are compared by summing absolute x, y and z differences; an
                        // inactive board never blocks.
                        if (Mathf.Abs(chess_scritp.chessUnitXYZ.x - childScript.mapUnitXYZ.x) +
                            Mathf.Abs(chess_scritp.chessUnitXYZ.y - childScript.mapUnitXYZ.y) +
                            Mathf.Abs(chess_scritp.chessUnitXYZ.z - childScript.mapUnitXYZ.z) < 10 &&
                            chess_trans.gameObject.activeSelf)
                        {
                            policeBoardFind = true;
                        }
                    }
                }
                if (policeBoardFind)
                {
                    continue;
                }
            }
            if (chess_ManagerScript.chessUnitKind != ChessUnitKind.Miss_Stealthy)
            {
                if (childScript.mapUnitKind == MapUnitKind.SpaceArea ||
                childScript.mapUnitKind == MapUnitKind.Well ||
                childScript.mapUnitKind == MapUnitKind.EscapeRoute)
                {
                    list.Add(child);
                }
            }
            else
            {
                list.Add(child);
            }
        }
        return list;
    }
    /// <summary>
    /// Builds adjacency from coordinates instead of neighborsList. It takes any tile not of kind
    /// SpaceArea whose summed absolute coordinate differences equal 2, but only when the start is
    /// open space, architecture, a light holder or a well. A well start also links to every other
    /// well, so a well at that distance is listed twice.
    /// </summary>
    private List<Transform> GetEveryNeighborList(MrJack_MapUnit search_current_mapUnit)     // hex map every hexagon distance 1
    {
        List<Transform> list = new List<Transform>();
        int current_x = (int)search_current_mapUnit.mapUnitXYZ.x;
        int current_y = (int)search_current_mapUnit.mapUnitXYZ.y;
        int current_z = (int)search_current_mapUnit.mapUnitXYZ.z;
        foreach (Transform child in map_trans)
        {
            if (child.GetComponent<MrJack_MapUnit>().mapUnitKind != MapUnitKind.SpaceArea)
            {
                MrJack_MapUnit childScript = child.gameObject.GetComponent<MrJack_MapUnit>();
                int child_current_x = (int)childScript.mapUnitXYZ.x;
                int child_current_y = (int)childScript.mapUnitXYZ.y;
                int child_current_z = (int)childScript.mapUnitXYZ.z;
                if (search_current_mapUnit.mapUnitKind == MapUnitKind.SpaceArea ||
                    search_current_mapUnit.mapUnitKind == MapUnitKind.Architecture ||
                    search_current_mapUnit.mapUnitKind == MapUnitKind.LightHolder ||
                    search_current_mapUnit.mapUnitKind == MapUnitKind.Well)
                {
                    if (Mathf.Abs(child_current_x - current_x) + Mathf.Abs(child_current_y - current_y) + Mathf.Abs(child_current_z - current_z) == 2)
                    {
                        list.Add(child);
                    }
                }
                if (search_current_mapUnit.mapUnitKind == MapUnitKind.Well)
                {
                    if (childScript.mapUnitKind == MapUnitKind.Well && childScript != search_current_mapUnit)
                    {
                        list.Add(child);
                    }
                }
            }
        }
        return list;
    }
    /// <summary>
    /// Makes a destination tile clickable through whichever of Image or Alpha0Image it carries, and
    /// records chess in movedChess so a click knows which piece to move. Because SetParent keeps
    /// local values, the tile's localPosition becomes the marker's local position under
    /// _routeTrans. Markers pile up until the static ClearHighlightImage destroys route's children.
    /// </summary>
    public void HighlightImage(Transform child, MrJack_MapUnit mapUnit)
    {
        mapUnit.GetComponent<Button>().interactable = true;
        Image p_Image = mapUnit.GetComponent<Image>();
        if (p_Image != null)
        {
            p_Image.raycastTarget = true;
        }
        else
        {
            Alpha0Image a_Image = mapUnit.GetComponent<Alpha0Image>();
            a_Image.raycastTarget = true;
        }
        mapUnit.movedChess = chess;
        GameObject highLight = MrJack_GameResourcesManager.Instance().GetUIPrefab("HighLightImage");
        GameObject highLight_img = GameObject.Instantiate(highLight, child.localPosition, Quaternion.identity);
        highLight_img.transform.SetParent(MrJack_GameDefaultManager._routeTrans, false);
    }
    /// <summary>
    /// Undoes the click setup for one tile and sets its own highlight_img child to alpha 0; prefab
    /// markers under _routeTrans are left in place.
    /// </summary>
    public void ClearHighlightImage(Transform child, MrJack_MapUnit mapUnit)
    {
        mapUnit.GetComponent<Button>().interactable = false;
        Image p_Image = mapUnit.GetComponent<Image>();
        if (p_Image != null)
        {
            p_Image.raycastTarget = false;
        }
        else
        {
            Alpha0Image a_Image = mapUnit.GetComponent<Alpha0Image>();
            a_Image.raycastTarget = false;
        }
        Transform highLight_img = child.Find("highlight_img");
        if (highLight_img != null)
        {
            Image highLight_Image = highLight_img.GetComponent<Image>();
            highLight_Image.color = new Color(255, 182, 182, 0);
        }
    }
    /// <summary>
    /// Resets the whole board: every interactable tile in _mapTrans is disabled, every child of
    /// route is destroyed and every piece's _canMoveOn flag is cleared, undoing what SearchRoute
    /// and HighlightImage set up.
    /// </summary>
    public static void ClearHighlightImage(Transform route)
    {
        foreach (Transform child in MrJack_GameDefaultManager._mapTrans)
        {
            if (child.GetComponent<Button>().interactable == true)
            {
                child.GetComponent<Button>().interactable = false;
                Image p_Image = child.GetComponent<Image>();
                if (p_Image != null)
                {
                    p_Image.raycastTarget = false;
                }
                else
                {
                    Alpha0Image a_Image = child.GetComponent<Alpha0Image>();
                    a_Image.raycastTarget = false;
                }

            }
        }
        foreach (Transform child in route)
        {
            GameObject.Destroy(child.gameObject);
        }
        foreach (Transform chess_trans in MrJack_GameDefaultManager._chessTrans)
        {
            MrJack_ChessUnit chess_scritp = chess_trans.GetComponent<MrJack_ChessUnit>();
            if (chess_scritp._canMoveOn == true)
            {
                chess_scritp._canMoveOn = false;
            }
        }
    }
    /// <summary>
    /// Serialises every piece as a JSON array of objects with chess_num, the ChessUnitKind value,
    /// and map_num, the _mapNumber of the tile in _standAtMapTransform. Inside the loop chess names
    /// the loop variable, hiding the field of the same name.
    /// </summary>
    string GetOtherChessLocation()
    {
        JsonData j_data = new JsonData();
        foreach (Transform chess in MrJack_GameDefaultManager._chessTrans)
        {
            MrJack_ChessUnit chess_ManagerScript = chess.GetComponent<MrJack_ChessUnit>();
            int map_num = chess_ManagerScript._standAtMapTransform.GetComponent<MrJack_MapUnit>()._mapNumber;
            JsonData j_subdata = new JsonData();
            j_subdata["chess_num"] = (int)chess_ManagerScript.chessUnitKind;
            j_subdata["map_num"] = map_num;
            j_data.Add(j_subdata);
        }
        return j_data.ToJson();
    }
    /// <summary>
    /// Joins tile _mapNumber values with commas, so tiles numbered 12, 7 and 30 give "12,7,30".
    /// Appending to the initial null works because C# concatenation treats a null string as empty,
    /// but an empty list returns null itself.
    /// </summary>
    string ReturnSearch_route_result_numList(List<Transform> list)
    {
        string result = null;
        for (int i = 0; i < list.Count; i++)
        {
            int number = list[i].GetComponent<MrJack_MapUnit>()._mapNumber;
            if (i == list.Count - 1)
            {
                result += number;
            }
            else
            {
                result += number + ",";
            }
        }
        return result;
    }
    /// <summary>
    /// Both send methods use the same action name; chess_kind separates person moves from object
    /// moves, and only person moves carry every piece's location.
    /// </summary>
    void SendSearch_route_resultMessage(List<Transform> list)
    {
        JsonData jsonData = new JsonData();
        jsonData["action"] = "search_route_result";
        jsonData["search_route_result"] = ReturnSearch_route_result_numList(list);
        jsonData["chess_kind"] = "person";
        jsonData["move_chess"] = (int)chess.GetComponent<MrJack_ChessUnit>().chessUnitKind;
        jsonData["locations"] = GetOtherChessLocation();
        NetManager.Instance().netSendMsg.mrJack.SendRoomMessage(jsonData);

    }
    void SendSearch_thing_resultMessage(List<Transform> list)
    {
        JsonData jsonData = new JsonData();
        jsonData["action"] = "search_route_result";
        jsonData["search_route_result"] = ReturnSearch_route_result_numList(list);
        jsonData["chess_kind"] = "thing";
        jsonData["move_chess"] = (int)chess.GetComponent<MrJack_ChessUnit>().chessUnitKind;
        jsonData["locations"] = null;
        NetManager.Instance().netSendMsg.mrJack.SendRoomMessage(jsonData);
    }
}
