/*
 * Bundles a message, its type id and sequence number for resending until confirmed.
 */
using UnityEngine.Networking;

public class RegisteredMessage
{
    public int msgNo;
    public short id;
    public MessageBase message;

    public RegisteredMessage(int _msgNo, short _msgID, MessageBase _message)
    {
        msgNo = _msgNo;
        id = _msgID;
        message = _message;
    }
}
