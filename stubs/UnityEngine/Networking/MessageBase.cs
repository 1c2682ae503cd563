// Part of the Unity engine stand-in (networking): messages, as UNet has them before its weaver runs.
namespace UnityEngine.Networking
{
    public abstract class MessageBase
    {
        // Empty, as before Unity's weaver generates them; the game's messages override both.
        public virtual void Deserialize(NetworkReader reader)
        {
        }

        public virtual void Serialize(NetworkWriter writer)
        {
        }
    }

    public delegate void NetworkMessageDelegate(NetworkMessage netMsg);

    // A received message as a handler sees it; reader is positioned at the start of the payload.
    public class NetworkMessage
    {
        public short msgType;
        public NetworkConnection conn;
        public NetworkReader reader;

        public TMsg ReadMessage<TMsg>() where TMsg : MessageBase, new()
        {
            TMsg msg = new TMsg();
            msg.Deserialize(reader);
            return msg;
        }
    }
}
