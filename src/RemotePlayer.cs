/*
 * Wraps one client connection and its game Player, resending the messages it is given until the
 * client confirms them. Set starts CheckBuffer repeating once per second; each tick resends up to
 * the first ten buffered messages while connected. RecieveConfirm drops the buffered message with
 * the matching number, and StopMessage ends both buffering and resending.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class RemotePlayer : MonoBehaviour
{
    public NetworkConnection conn;
    public Player player;
    /// <summary>
    /// Extra seconds added to this player's turn time; ServerTable spends and refills it.
    /// </summary>
    public int timeoutBank;
    /// <summary>
    /// Timeouts in a row; ServerTable resets it when the player takes a turn.
    /// </summary>
    public int timeoutCount;

    public List<RegisteredMessage> buffer = new List<RegisteredMessage>();

    bool isActive = true;

    public void Set(NetworkConnection connection, int id, string nickname, ITable table)
    {
        conn = connection;
        player = new Player(id, nickname, table);

        timeoutBank = 10;
        timeoutCount = 0;

        InvokeRepeating("CheckBuffer", 1, 1);
    }

    public void StopMessage()
    {
        isActive = false;
        CancelInvoke();
    }

    public void PutMessageInBuffer(RegisteredMessage message)
    {
        if (isActive)
        {
            buffer.Add(message);
            // Sent at once as well as buffered, so the first copy doesn't wait for the next tick.
            if (conn.isConnected)
            {
                conn.Send(message.id, message.message);
            }
        }
    }

    void Send()
    {
        if (conn.isConnected)
        {
            int maxSend = 10;
            if (buffer.Count < maxSend)
                maxSend = buffer.Count;

            for (int i = 0; i < maxSend; i++)
            {
                conn.Send(buffer[i].id, buffer[i].message);
            }
        }
    }

    void CheckBuffer()
    {
        if (buffer.Count > 0)
            Send();
    }

    public void RecieveConfirm(int receivedMsgNo)
    {
        foreach (RegisteredMessage message in buffer)
        {
            if (message.msgNo == receivedMsgNo)
            {
                buffer.Remove(message);
                break;
            }
        }
    }
}
