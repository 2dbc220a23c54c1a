/*
 * Destroys its own GameObject on Awake unless the game server URL matches one beta address.
 */
using UnityEngine;

public class DebugObject: MonoBehaviour {
    void Awake()
    {
        if (GameData.GAME_SERVER_URL != "beta-server.example")
        {
            Destroy(this.gameObject);
        }
    }
}
