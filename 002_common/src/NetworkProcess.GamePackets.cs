/*
 * Decodes one server-to-client packet by turning its numeric type into a Packet_GC.PACKET_GC value
 * and passing the raw bytes to DecodingGB with the matching packet class. Most cases only decode.
 * The game-end case also writes the local player's result into the tournament and league
 * tournament records held by GameGlobal, and for each record it sends a player-info request when
 * the room's play type is that kind of tournament. It then leaves the match room unless the game
 * scene is active, and always requests today's map info. The method returns true for every packet
 * type, including unrecognised ones.
 */
using UnityEngine;
using Newtonsoft.Json;
using UnityEngine.Networking;
using ICSharpCode.SharpZipLib.Zip;

public partial class NetworkProcess
{
    /// <summary>
    /// packetObj is passed by reference into every DecodingGB call, so the caller gives the slot
    /// and reads it after this returns. Types with no case are not decoded and packetObj is not
    /// touched here. The bool result carries no information, because every path, including default,
    /// reaches the same return true.
    /// </summary>
    private bool ReciveGamePacket(int packetType, byte[] packet, ref object packetObj)
    {
        // The int is cast straight to the enum. A value with no named member still casts without
        // error and falls through to default rather than throwing.
        switch ((Packet_GC.PACKET_GC)packetType)
        {
            case Packet_GC.PACKET_GC.GC_GAME_END:
                {
                    // Only this case keeps DecodingGB's return value, because playResultInfoList
                    // is read below. Every other case discards the return and only passes
                    // packetObj by reference.
                    P_GC_GAME_END packetGameEnd = DecodingGB<P_GC_GAME_END>(ref packetObj, packet);
                    // The tournament record is only updated when its info is non-null. With no
                    // tournament loaded, its result and the follow-up request are both skipped.
                    TOURNAMENT_INFO tournamentInfo = GameGlobal.Instance().tournamentInfo;
                    if (tournamentInfo.info != null)
                    {
                        // IsTournamentUserMatch decides whether this game end belongs to the
                        // tracked tournament match. If it does not, the result is reset to
                        // TMR_NONE so an older outcome does not carry over.
                        if (tournamentInfo.IsTournamentUserMatch(packetGameEnd))
                        {
                            // The result defaults to lose and is raised to win only by a matching
                            // entry, so an empty result list gives TMR_LOSE. Example: the entries
                            // are {id 5, win false} and {id 9, win true}. An owner whose
                            // accountSeq is 9 gets TMR_WIN, and one whose accountSeq is 5 stays
                            // TMR_LOSE.
                            tournamentInfo._tournametResult = Define.TOURNAMENT_MATCH_RESULT.TMR_LOSE;
                            for (int iCT = 0; iCT < packetGameEnd.playResultInfoList.Length; iCT++)
                            {
                                // All three tests must hold on the same entry. An entry whose
                                // _playerId is -1 never counts, even if the owner's accountSeq
                                // were also -1. A winning entry for another player does not change
                                // the owner's result.
                                if (packetGameEnd.playResultInfoList[iCT]._playerId != -1
                                     &&
                                    packetGameEnd.playResultInfoList[iCT]._playerId == GameGlobal.Instance().OwnerInfo.accountSeq
                                     &&
                                    packetGameEnd.playResultInfoList[iCT]._isWin == true)
                                {
                                    // The win is set on the shared tournamentInfo object read from
                                    // GameGlobal. This change is visible to other code that reads
                                    // GameGlobal.Instance().tournamentInfo.
                                    tournamentInfo._tournametResult = Define.TOURNAMENT_MATCH_RESULT.TMR_WIN;
                                    // Stop at the first winning entry for the owner. Later entries
                                    // cannot turn the result back to lose, because nothing in the
                                    // loop ever writes TMR_LOSE.
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // A non-matching game end clears the result instead of leaving the
                            // previous match's win or loss in place.
                            tournamentInfo._tournametResult = Define.TOURNAMENT_MATCH_RESULT.TMR_NONE;
                        }

                        // The result is written whatever the play type. The player-info request is
                        // sent only when the current room's playType counts as tournament mode, so
                        // a non-tournament game still resets or updates the stored result without
                        // contacting the server.
                        if (PlayTypeHelper.Instance().IsPlayTournamentMode((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType) == true)
                        {
                            // The request goes through the NetworkProcess singleton rather than
                            // this, so it runs on whatever instance Instance() returns.
                            NetworkProcess.Instance().Send_CG_TOURNAMENT_PLAYER_INFO();
                        }
                    }

                    //LeagueTournamentInfo에 Game End 적용하는 부분
                    LEAGUE_TOURNAMENT_INFO leagueTournamentInfo = GameGlobal.Instance()._leagueTournamentInfo;
                    // Unlike the plain tournament block, this also null-checks the record itself,
                    // so a missing league tournament object skips the block instead of failing on
                    // .info.
                    if (leagueTournamentInfo != null && leagueTournamentInfo.info != null)
                    {
                        // This block is independent of the tournament block above. One game-end
                        // packet can update both records, and each checks its own match with its
                        // own IsTournamentUserMatch.
                        if (leagueTournamentInfo.IsTournamentUserMatch(packetGameEnd))
                        {
                            // The same lose-by-default rule applies. Only an entry with the
                            // owner's accountSeq, a _playerId other than -1 and _isWin true
                            // changes this to TMR_WIN.
                            leagueTournamentInfo._tournametResult = Define.TOURNAMENT_MATCH_RESULT.TMR_LOSE;
                            for (int iCT = 0; iCT < packetGameEnd.playResultInfoList.Length; iCT++)
                            {
                                if (packetGameEnd.playResultInfoList[iCT]._playerId != -1
                                     &&
                                    packetGameEnd.playResultInfoList[iCT]._playerId == GameGlobal.Instance().OwnerInfo.accountSeq
                                     &&
                                    packetGameEnd.playResultInfoList[iCT]._isWin == true)
                                {
                                    // The break after this has the same effect as above: the first
                                    // winning entry for the owner settles the result.
                                    leagueTournamentInfo._tournametResult = Define.TOURNAMENT_MATCH_RESULT.TMR_WIN;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // A game end that does not match the league match clears its stored
                            // result to TMR_NONE.
                            leagueTournamentInfo._tournametResult = Define.TOURNAMENT_MATCH_RESULT.TMR_NONE;
                        }

                        // The request is sent only in league tournament play mode, checked against
                        // the same RoomInfo.playType as the tournament check. For a given play
                        // type, either request, both or neither may go out, depending on the
                        // helper's answers.
                        if (PlayTypeHelper.Instance().IsPlayLeagueTournamentMode((Define.PLAY_TYPE)GameGlobal.Instance().RoomInfo.playType) == true)
                        {
                            NetworkProcess.Instance().Send_CG_LEAGUE_TOURNAMENT_PLAYER_INFO();
                        }
                    }

                    // When the game scene is still active the room is not left here. Only outside
                    // the game scene does OutMatchRoom run straight away on game end.
                    if (GameGlobal.Instance().GetCurrentScene() != GameGlobal.SCENE.SCENE_GAME)
                    {
                        // This runs after both tournament results are written, so by the time the
                        // room is left the stored outcomes already reflect this packet.
                        GameGlobal.Instance().OutMatchRoom();
                    }
                    // Today's map info is requested on every game end, whether or not any
                    // tournament record was present, matched or in play.
                    NetworkProcess.Instance().Send_CG_TODAY_MAP_INFO();
                }
                // The break closes the game-end case after its own block, so none of its side
                // effects reach the decode-only cases below.
                break;

            // From here on, each case passes packetObj and the raw bytes to DecodingGB with one
            // packet class and does nothing else here.
            case Packet_GC.PACKET_GC.GC_CONTINUE_DATA_INFO:
                // The generic argument must be the class that matches this packet type, because
                // DecodingGB<T> decodes the bytes as T. Pairing a case with the wrong class would
                // produce the wrong packet object.
                DecodingGB<P_GC_CONTINUE_DATA_INFO>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_GHOST_CITY_INFO:
                DecodingGB<P_GC_GHOST_CITY_INFO>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_DROP_ITEM:
                DecodingGB<P_GC_DROP_ITEM>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_EXIT_PLAY:
                DecodingGB<P_GC_EXIT_PLAY>(ref packetObj, packet);
                break;

            // GC_DRAW, GC_DRAW_SELECT_CARD and GC_DRAW_RESULT are separate types. Each one needs
            // its own class.
            case Packet_GC.PACKET_GC.GC_DRAW:
                DecodingGB<P_GC_DRAW>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_DRAW_SELECT_CARD:
                DecodingGB<P_GC_DRAW_SELECT_CARD>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_DRAW_RESULT:
                DecodingGB<P_GC_DRAW_RESULT>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_APPLY_START_ITEM:
                DecodingGB<P_GC_APPLY_START_ITEM>(ref packetObj, packet);
                break;

            // GC_GIVE_TURN and GC_PAUSE_TURN decode to different classes even though both concern
            // the turn. Each case keeps its own generic argument.
            case Packet_GC.PACKET_GC.GC_GIVE_TURN:
                DecodingGB<P_GC_GIVE_TURN>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_PAUSE_TURN:
                DecodingGB<P_GC_PAUSE_TURN>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_SKILL_STATE:
                DecodingGB<P_GC_SKILL_STATE>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_THROW_DICE:
                DecodingGB<P_GC_THROW_DICE>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_MOVE_FORWARD:
                DecodingGB<P_GC_MOVE_FORWARD>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_MOVE_BACKWARD:
                DecodingGB<P_GC_MOVE_BACKWARD>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_MOVE_TO_BLOCK:
                DecodingGB<P_GC_MOVE_TO_BLOCK>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_GET_BLOCK:
                DecodingGB<P_GC_GET_BLOCK>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_CHANGE_BLOCK_OWNER:
                DecodingGB<P_GC_CHANGE_BLOCK_OWNER>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_CHANGE_BLOCK_GRADE:
                DecodingGB<P_GC_CHANGE_BLOCK_GRADE>(ref packetObj, packet);
                break;

            // GC_MOVE_MONEY and GC_MOVE_MONEY_SIMULTANEOUSLY are distinct types, each decoded into
            // its own class, so they must not share a case.
            case Packet_GC.PACKET_GC.GC_MOVE_MONEY:
                DecodingGB<P_GC_MOVE_MONEY>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_MOVE_MONEY_SIMULTANEOUSLY:
                DecodingGB<P_GC_MOVE_MONEY_SIMULTANEOUSLY>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_PAY_TOLL:
                DecodingGB<P_GC_PAY_TOLL>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_TAKE_SKILLCARD:
                DecodingGB<P_GC_TAKE_SKILLCARD>(ref packetObj, packet);
                break;


            // The extra blank line above has no effect. Each case is separate and ends with its
            // own break.
            case Packet_GC.PACKET_GC.GC_REMOVE_SKILLCARD:
                DecodingGB<P_GC_REMOVE_SKILLCARD>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_USE_SKILLCARD:
                DecodingGB<P_GC_USE_SKILLCARD>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_LOTTO:
                DecodingGB<P_GC_LOTTO>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_CHANGE_BUYOUT_COUNT:
                DecodingGB<P_GC_CHANGE_BUYOUT_COUNT>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_PASS_START:
                DecodingGB<P_GC_PASS_START>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_ON_PRISON:
                DecodingGB<P_GC_ON_PRISON>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_SELECT_PRISON_BREAK_WAY:
                DecodingGB<P_GC_SELECT_PRISON_BREAK_WAY>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_ON_MINI_BATTLE:
                DecodingGB<P_GC_ON_MINI_BATTLE>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_MINI_BATTLE_SELECT:
                DecodingGB<P_GC_MINI_BATTLE_SELECT>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_MINI_BATTLE_RESULT:
                DecodingGB<P_GC_MINI_BATTLE_RESULT>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_ON_GOLD_COW:
                DecodingGB<P_GC_ON_GOLD_COW>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_ON_CROSS_BLOCK:
                DecodingGB<P_GC_ON_CROSS_BLOCK>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_PAY_TAX:
                DecodingGB<P_GC_PAY_TAX>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_PAY_PRISON_BREAK_CHARGE:
                DecodingGB<P_GC_PAY_PRISON_BREAK_CHARGE>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_GET_REWARD:
                DecodingGB<P_GC_GET_REWARD>(ref packetObj, packet);
                break;

            // Bankruptcy is decoded like any other packet here. No game state is changed in this
            // method for it, unlike the game-end case.
            case Packet_GC.PACKET_GC.GC_BANKRUPT:
                DecodingGB<P_GC_BANKRUPT>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_BUYOUT:
                DecodingGB<P_GC_BUYOUT>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_USE_BUYOUT:
                DecodingGB<P_GC_USE_BUYOUT>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_BETTING:
                DecodingGB<P_GC_BETTING>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_LOAN:
                DecodingGB<P_GC_LOAN>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_LOAN_RESULT:
                DecodingGB<P_GC_LOAN_RESULT>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_DELAY_TIME:
                DecodingGB<P_GC_DELAY_TIME>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_SHARED_STATUS:
                DecodingGB<P_GC_SHARED_STATUS>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_EMOTICON:
                DecodingGB<P_GC_EMOTICON>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_INGAME_CHAT:
                DecodingGB<P_GC_INGAME_CHAT>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_AUTO_PLAY:
                DecodingGB<P_GC_AUTO_PLAY>(ref packetObj, packet);
                break;

            // The block buff add, modify and remove packets each have a separate class. A new buff
            // packet type would need its own case here.
            case Packet_GC.PACKET_GC.GC_ADD_BUFF_TO_BLOCK:
                DecodingGB<P_GC_ADD_BUFF_TO_BLOCK>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_MODIFY_BUFF_FROM_BLOCK:
                DecodingGB<P_GC_MODIFY_BUFF_FROM_BLOCK>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_REMOVE_BUFF_FROM_BLOCK:
                DecodingGB<P_GC_REMOVE_BUFF_FROM_BLOCK>(ref packetObj, packet);
                break;

            // The character buff and character ability buff packets are listed in separate add and
            // remove pairs, each with its own class.
            case Packet_GC.PACKET_GC.GC_ADD_BUFF_TO_CHAR:
                DecodingGB<P_GC_ADD_BUFF_TO_CHAR>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_REMOVE_BUFF_FROM_CHAR:
                DecodingGB<P_GC_REMOVE_BUFF_FROM_CHAR>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_ADD_ABILITY_BUFF_TO_CHAR:
                DecodingGB<P_GC_ADD_ABILITY_BUFF_TO_CHAR>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_REMOVE_ABILITY_BUFF_FROM_CHAR:
                DecodingGB<P_GC_REMOVE_ABILITY_BUFF_FROM_CHAR>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_SET_MAP_ABILITY_GRADE:
                DecodingGB<P_GC_SET_MAP_ABILITY_GRADE>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_SHOW_POPUP:
                DecodingGB<P_GC_SHOW_POPUP>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_MOON_INFO:
                DecodingGB<P_GC_MOON_INFO>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_INVOKE_ABILITY:
                DecodingGB<P_GC_INVOKE_ABILITY>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_RUN_GOODS:
                DecodingGB<P_GC_RUN_GOODS>(ref packetObj, packet);
                break;

            // GC_TURN_END and GC_TURN_OVER are separate types and decode into different classes.
            case Packet_GC.PACKET_GC.GC_TURN_END:
                DecodingGB<P_GC_TURN_END>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_TURN_OVER:
                DecodingGB<P_GC_TURN_OVER>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_SELECT_REGION:
                DecodingGB<P_GC_SELECT_REGION>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_SELECT_TELEPORT_CITY:
                DecodingGB<P_GC_SELECT_TELEPORT_CITY>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_CHANGE_BLOCK_TYPE:
                DecodingGB<P_GC_CHANGE_BLOCK_TYPE>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_CHANGE_RECENTLY_LOSE_MONEY:
                DecodingGB<P_GC_CHANGE_RECENTLY_LOSE_MONEY>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_ARRIVE_RANDOM_BLOCK_BUFF:
                DecodingGB<P_GC_ARRIVE_RANDOM_BLOCK_BUFF>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_SELECT_CHARM_BLOCK:
                DecodingGB<P_GC_SELECT_CHARM_BLOCK>(ref packetObj, packet);
                break;

            // The charm packets run through several consecutive cases, and each one names its own
            // class.
            case Packet_GC.PACKET_GC.GC_ATTACH_CHARM_TO_BLOCK:
                DecodingGB<P_GC_ATTACH_CHARM_TO_BLOCK>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_SHOW_STRINGKEY_POPUP:
                DecodingGB<P_GC_SHOW_STRINGKEY_POPUP>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_ACTIVE_CHARM:
                DecodingGB<P_GC_ACTIVE_CHARM>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_ATTACHED_CHARM_BLOCK_LIST:
                DecodingGB<P_GC_ATTACHED_CHARM_BLOCK_LIST>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_CHARM_ACTIVE_COUNT:
                DecodingGB<P_GC_CHARM_ACTIVE_COUNT>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_DETACH_CHARM:
                DecodingGB<P_GC_DETACH_CHARM>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_REFRESH_SELECT_CHARM:
                DecodingGB<P_GC_REFRESH_SELECT_CHARM>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_REMOVE_CHAR_BUFF_BY_PASS_BLOCK:
                DecodingGB<P_GC_REMOVE_CHAR_BUFF_BY_PASS_BLOCK>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_ATTACHED_CHARM_STATE:
                DecodingGB<P_GC_ATTACHED_CHARM_STATE>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_INCRESE_TOLL_BY_CHARM_BLOCK_COUNT:
                DecodingGB<P_GC_INCRESE_TOLL_BY_CHARM_BLOCK_COUNT>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_ACTIVE_CHAR_SPECIAL_ABILITY:
                DecodingGB<P_GC_ACTIVE_CHAR_SPECIAL_ABILITY>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_SELECT_TAROT:
                DecodingGB<P_GC_SELECT_TAROT>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_ACTIVE_TAROT:
                DecodingGB<P_GC_ACTIVE_TAROT>(ref packetObj, packet);
                break;
            case Packet_GC.PACKET_GC.GC_STORYMODE_QUEST: //QuestInfo
                DecodingGB<P_GC_STORYMODE_QUEST>(ref packetObj, packet);
                break;

            // The story-mode end packet is only decoded here. Unlike GC_GAME_END, it does not
            // touch the tournament records or leave the room in this method.
            case Packet_GC.PACKET_GC.GC_STORYMODE_END:
                DecodingGB<P_GC_STORYMODE_END>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_SELECT_BLOCK:
                DecodingGB<P_GC_SELECT_BLOCK>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_ON_BUFF_SLOT:
                DecodingGB<P_GC_ON_BUFF_SLOT>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_ON_CONCERT:
                DecodingGB<P_GC_ON_CONCERT>(ref packetObj, packet);
                break;
            // Cases with no blank line between them behave the same as the rest. Each ends with a
            // break, so none falls into the next.
            case Packet_GC.PACKET_GC.GC_SELECT_CONCERT_BLOCK:
                DecodingGB<P_GC_SELECT_CONCERT_BLOCK>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_SELECT_QUEST:
                DecodingGB<P_GC_SELECT_QUEST>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_SELECT_QUEST_FIN:
                DecodingGB<P_GC_SELECT_QUEST_FIN>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_SELECT_QUEST_NOTICE:
                DecodingGB<P_GC_SELECT_QUEST_NOTICE>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_UPDATE_GOODS_COUNT:
                DecodingGB<P_GC_UPDATE_GOODS_COUNT>(ref packetObj, packet);
                break;

            case Packet_GC.PACKET_GC.GC_SELECT_COLORFUL_BLOCK_ONOFF:
                DecodingGB<P_GC_SELECT_COLORFUL_BLOCK_ONOFF>(ref packetObj, packet);
                break;
            // GC_SELECT_COLORFUL_BLOCK_ONOFF and GC_SELECT_COLORFUL_BLOCK are separate types with
            // separate classes.
            case Packet_GC.PACKET_GC.GC_SELECT_COLORFUL_BLOCK:
                DecodingGB<P_GC_SELECT_COLORFUL_BLOCK>(ref packetObj, packet);
                break;
            case Packet_GC.PACKET_GC.GC_CHANGE_DICE:
                DecodingGB<P_GC_CHANGE_DICE>(ref packetObj, packet);
                break;
            // A packet type with no case here is dropped silently: nothing is decoded and
            // packetObj is not touched here. A new GC packet needs a case above before it can be
            // decoded.
            default:
                break;
        }

        // The same value is returned for decoded, game-end and unrecognised packets, so a caller
        // cannot use it to tell whether decoding happened.
        return true;
    }
}
