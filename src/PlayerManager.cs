/*
 * Holds the Player avatars under it. They are found when it wakes, so getPlayer works before init;
 * init(n) takes the first n as the players of the game.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerManager : MonoBehaviour {

    /// <summary>
    /// True once the players are found; GameProject waits for it before starting a story.
    /// </summary>
    public static bool is_ready = false;

    private List<Player> all_players;
    private List<Player> players;

    void Awake() {
        all_players = new List<Player>(GetComponentsInChildren<Player>(true));
        for (int i = 0; i < all_players.Count; i++) {
            all_players[i].setIndex(i);
        }
        players = all_players;
        is_ready = true;
    }

    public void init(int n_player) {
        Utils.log($"n_player: {n_player}");
        players = all_players.GetRange(0, n_player);
    }

    public Player getPlayer(int index) {
        return all_players[index];
    }

    public List<Player> getPlayers() {
        return players;
    }

    public void setPosition(int index, Vector3 position) {
        all_players[index].transform.position = position;
    }

    public void resetCountDict() {
        foreach (Player player in players) {
            player.resetCountDict();
        }
    }
}
