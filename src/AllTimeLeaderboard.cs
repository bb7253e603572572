/*
 * Fills a fixed set of name and score text rows from a leaderboard response. Row i shows entry i,
 * and rows past the number of entries are hidden.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AllTimeLeaderboard : MonoBehaviour
{
	[System.Serializable]
	public class UserScore
	{
		public Text NameText;
		public Text ScoreText;
	}

	[System.Serializable]
	public class UserScoreData
	{
		/// <summary>
		/// Serialized data maps onto these short field names; Name and Score only read and write
		/// them.
		/// </summary>
		[SerializeField]
		string n;
		[SerializeField]
		string s;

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

		public string Score
		{
			get
			{
				return s;
			}
			set
			{
				s = value;
			}
		}
	}

	public List<UserScore> UserScores;

	public void OnLeaderboardResponse(List<UserScoreData> userScoreDatas)
	{
		for (int i = 0; i < UserScores.Count; i++)
		{
			// Example: with 5 rows and 3 entries, rows 3 and 4 (i+1 is 4 and 5, both above 3) are
			// hidden; a hidden row is re-activated below when a later response is long enough.
			if (i + 1 > userScoreDatas.Count)
			{
				UserScores[i].NameText.gameObject.SetActive(false);
				UserScores[i].ScoreText.gameObject.SetActive(false);
				continue;
			}

			UserScores[i].NameText.gameObject.SetActive(true);
			UserScores[i].ScoreText.gameObject.SetActive(true);
			UserScores[i].NameText.text = userScoreDatas[i].Name;
			UserScores[i].ScoreText.text = userScoreDatas[i].Score;
		}
	}
}
