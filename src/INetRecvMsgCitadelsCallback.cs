/*
 * Defines the callbacks for the Citadels game controller, one for each server event, each taking
 * typed Citadels data rather than a raw message. Several events come as Start/Complete pairs, for
 * hero selection and for player actions, and the Start side carries a timeout. Card picking is
 * split into an ask-for call with candidate ids and a completion with one cardid.
 */
using System.Collections.Generic;

/// <summary>
/// Implemented by the Citadels game controller, which receives each decoded server event.
/// </summary>
public interface INetRecvMsgCitadelsCallback
{
    void OnRecvInitGameInfo(List<Cita_PlayerData> playerList, Cita_TableData tableData);
    void OnRecvInitNewRound(Cita_TableData tableData);
    void OnRecvSelectHeroRoleStart(int userid, int timeout, bool isLast);
    void OnRecvSelectHeroRoleComplete(int userid, int heroid, bool isLast);
    void OnRecvPlayerActionStart(int heroid, int timeout);
    void OnRecvPlayerActionComplete(int userid, int heroid);
    void OnRecvPlayerActionPickCoin(int userid);
    void OnRecvPlayerActionPickCardAskfor(int userid, List<int> cards);
    void OnRecvPlayerActionPickCardComplete(int userid, int cardid);
    void OnRecvPlayerActionBuildCard(int userid, int cardid);
    void OnRecvPlayerActionUseSkill(int userid, Cita_SkillData skillData, Cita_SkillResult skillResult);
    void OnRecvGameOver(List<Cita_GameOverPlayerResult> playerResultList);
    void OnRecvPlayerDataError(int userid, string dataError);
    void OnRecvGameDataSyn(int userid, Cita_GameRecoverData recoverData);
}
