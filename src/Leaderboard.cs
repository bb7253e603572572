/*
 * Shows a ranked list of player names and kill counts in Text slots, plus the local player's own
 * row. A list passed to OnLeaderboardResponse fills the slots in order. A coroutine started in
 * Start rewrites the own row once a second while Active is true, reading the name and the integer
 * variable "k" from SmartfoxManager's Myself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Leaderboard : MonoBehaviour
{
    [System.Serializable]
    public class PlayerScoreData
    {
        /// <summary>
        /// Short serialized fields back Name and Kills, and Kills is held as a string that is
        /// copied into the Text unchanged.
        /// </summary>
        [SerializeField]
        private string n;
        [SerializeField]
        private string k;

        public string Name
        {
            get
            {
                return n;
            }
            set
            {
                n = value;
            }
        }

        public string Kills
        {
            get
            {
                return k;
            }
            set
            {
                k = value;
            }
        }
    }

    [System.Serializable]
    public class PlayerScore
    {
        public Text NameText;
        public Text KillsText;
    }

    /// <summary>
    /// Holds one UI slot per rank, so the list length caps how many entries are shown, and Number
    /// reports that length.
    /// </summary>
    public List<PlayerScore> PlayerScores;

    public PlayerScore MyScore;

    public int Number
    {
        get
        {
            return PlayerScores.Count;
        }
    }

    public bool Active
    {
        get; set;
    }

    private WaitForSeconds wait
    {
        get; set;
    }

    private void Start()
    {
        // One WaitForSeconds is made here and reused on every pass of the Refresh loop.
        wait = new WaitForSeconds(1.0f);
        Active = false;
        for (int i = 0; i < PlayerScores.Count; i++)
        {
            // Slots start hidden until a response arrives, but only the name Text is hidden here
            // and the kills Text stays as the scene left it.
            PlayerScores[i].NameText.gameObject.SetActive(false);
        }
        StartCoroutine(Refresh());
    }

    private IEnumerator Refresh()
    {
        while (true)
        {
            if (Active)
            {
                MyScore.NameText.text = SmartfoxManager.Instance.Myself.Name;
                MyScore.KillsText.text = SmartfoxManager.Instance.Myself.GetVariable("k").GetIntValue().ToString();
            }

            yield return wait;
        }
    }

    public void OnLeaderboardResponse(List<PlayerScoreData> playerScoreDatas)
    {
        for (int i = 0; i < PlayerScores.Count; i++)
        {
            // Slots past the data count are hidden, so five slots with three entries show slots 0
            // to 2 and hide 3 and 4; entries beyond the slot count are ignored.
            if (i + 1 > playerScoreDatas.Count)
            {
                PlayerScores[i].NameText.gameObject.SetActive(false);
                PlayerScores[i].KillsText.gameObject.SetActive(false);
            }
            else
            {
                PlayerScores[i].NameText.gameObject.SetActive(true);
                PlayerScores[i].KillsText.gameObject.SetActive(true);
                PlayerScores[i].NameText.text = playerScoreDatas[i].Name;
                PlayerScores[i].KillsText.text = playerScoreDatas[i].Kills;
            }
        }
    }
}
