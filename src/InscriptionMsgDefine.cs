/*
 * Message numbers exchanged with the server for the inscription feature. Members take implicit
 * values counting up from 0 in declaration order, so inserting or reordering a member shifts every
 * later value the client sends or compares. For example, SETUP_AUTO_DECOMPOSE is 7 and the
 * server's REQUEST_SETUP_INFO reply is 1.
 */
using UnityEngine;

public class InscriptionMsgDefine
{
    public enum InscriptionClientMsgToServer
    {
        C2S_INSCIPTION_MSG_UPDATE = 0,
        C2S_INSCIPTION_MSG_LOCK,           //添加和取消魂体加锁
        C2S_INSCIPTION_MSG_STRENGTH,
        C2S_INSCIPTION_MSG_OPEN_PLAYER_SUIT,
        C2S_INSCIPTION_MSG_USE_PLAYER_SUIT,
        C2S_INSCIPTION_MSG_OPEN_DECOMPOSE,
        C2S_INSCIPTION_MSG_USE_INSCRIPTION_VALUE,
        C2S_INSCIPTION_MSG_SETUP_AUTO_DECOMPOSE,
        C2S_INSCIPTION_MSG_REQUEST_SETUP_INFO,
    };

    public enum InscriptionServerMsgToClient
    {
        S2C_INSCRIPTION_MSG_STRENGTH = 0,
        S2C_INSCRIPTION_MSG_REQUEST_SETUP_INFO,
        S2C_INSCRIPTION_MSG_OPEN_PLAYER_SUIT_SUCCESS,
        S2C_INSCRIPTION_MSG_USE_PLAYER_SUIT_SUCCESS,
        S2C_INSCRIPTION_MSG_USE_INS_VALUE_SUCCESS,
        S2C_INSCRIPTION_MSG_DECOMPOSE_SUCCESS,
    };
}
