using UnityEngine.Networking;

// класс для информации, которую мы храним об игроке, готовящемся присоединиться к игре
public class JoinedPlayer {
    /// <summary>
    /// MasterServer disconnects this connection on stop and drops its lobby entries when the table
    /// starts.
    /// </summary>
    public NetworkConnection conn;
    public string nickname;

    public JoinedPlayer (NetworkConnection _conn, string _nickname) {
        conn = _conn;
        nickname = _nickname;
    }
}
