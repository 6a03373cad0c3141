/*
 * Keeps the best scores, sorted highest first, up to numberOfStoredScores entries, along with the
 * last registered entry and flags for a new high score and for social reporting. Sorting is lazy:
 * changes set m_RequireSort, and EnsureSort runs a descending List.Sort before any read that needs
 * order. RegisterNewScore appends while the list has room; otherwise it inserts at the rank
 * position and drops the lowest entry, returning the zero-based rank or -1. ScoreEntry records a
 * score together with its creation time in Unix seconds.
 */
namespace LorriTra._GameState
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Runtime.Serialization;
	using UnityEngine;

	[Serializable]
	internal class ScoreDB : IScoreDB
	{
		private List<ScoreEntry> m_Entries = new List<ScoreEntry>();

		/// <summary>
		/// Because this field is not serialized, it comes back false after loading until
		/// OnDeserialized sets it to true again.
		/// </summary>
		[NonSerialized]
		private bool m_RequireSort = true;
		private bool m_IsLastScoreTheHighScore;
		private bool m_ScoreWasSentToSocialPlatform;
		private int m_NumberOfStoredScores;
		/// <summary>
		/// Set only by the registration path. It is serialized, so lastScore survives a reload.
		/// </summary>
		private ScoreEntry m_LastEntry;

		public ScoreDB()
		{
            isDirty = false;
        }

        public int highScore {
			get {
				EnsureSort();
				return Count > 0 ? this.m_Entries[0].score : 0;
			}
		}

		public int cumulatedHighScore
		{
			get
			{
				// The sum of all stored scores; for example, entries of 50, 30 and 20 give 100. It
				// needs no sort. LINQ's int Sum throws OverflowException past int.MaxValue.
				return Count > 0? this.m_Entries.Sum(e => e.score) : 0;
			}
		}

		public int lastScore
		{
			get
			{
				return this.m_LastEntry != null ? this.m_LastEntry.score : 0;
			}
		}

		public int cumulatedHighScoreCount
		{
			get
			{
				return this.m_Entries.Count;
			}
		}

		public bool hasHighScore
		{
			get
			{
				return this.m_Entries.Count > 0;
			}
		}

		public bool isLastScoreTheHighScore
		{
			get { return m_IsLastScoreTheHighScore; }
		}

		public bool scoreWasSentToSocialPlatform
		{
			get { return m_ScoreWasSentToSocialPlatform; }
		}

		internal bool isReady
		{
			get { return m_Entries != null; }
		}

        internal int Count
        {
            get
            {
                return this.m_Entries.Count;
            }
        }

        internal int numberOfStoredScores
		{
			get { return m_NumberOfStoredScores; }
			set { m_NumberOfStoredScores = value; }
		}

        internal bool isDirty { get; private set; }

        /// <summary>
        /// Gives a descending order: for l=50 and r=30 it returns -20, so 50 sorts first.
        /// </summary>
        private static int Comparer(ScoreEntry l, ScoreEntry r)
		{
			return -(l.score - r.score);
		}

		[OnDeserialized]
		private void OnDeserialized(StreamingContext context)
		{
			m_RequireSort = true;
		}

		public void SetScoreWasSentToSocialPlatform()
		{
			m_ScoreWasSentToSocialPlatform = true;
			isDirty = true;
		}

		public void ResetToClean()
		{
			isDirty = false;
		}

		public int RegisterNewScore(int score)
		{
			// isReady fails only when the entry list is null, such as after loading a file without
			// one.
			if (!isReady)
			{
				return -1;
			}

			// While the list is not full every score is kept.
			if (this.Count < numberOfStoredScores)
			{
				// The rank is taken before adding. For example, stored 50 and 30 with a new 40
				// give rank 1, and a new 30 gives rank 2 because ties go after equal scores.
				int rank = GetScoreIndex(score);
				AddNewScore(score);
				isDirty = true;

				return rank;
			}

			// From here the list is full. The new score becomes the last entry even if it does not
			// make the list.
			m_LastEntry = new ScoreEntry(score);
			// Sorted and taken before insertion, so entry 0 is the best and a tie with it does not
			// count as a new high score.
			EnsureSort();
			m_IsLastScoreTheHighScore = this.m_LastEntry.score > this.m_Entries[0].score;
			int scoreIndex = GetScoreIndex(score);
			// For example, with a limit of 3 and stored scores of 50, 30 and 20, a new 40 gets
			// index 1, is inserted, and 20 is dropped, returning 1. A new 20 gets index 3 and
			// returns -1.
			if (scoreIndex < numberOfStoredScores)
			{
				// The inserted entry is a separate object from m_LastEntry and has its own
				// timestamp.
				InsertAt(scoreIndex, score);
				RemoveLast();
				isDirty = true;

				return scoreIndex;
			}

			// High-Score rank should be zero based
			// If -1 is returned, no high-score was achieved :(
			return -1;
		}

		/// <summary>
		/// Appends up to count entries, best first, to the caller's list without clearing it.
		/// </summary>
		public void GetOrderedScores(int count, List<IScore> scores)
		{
			EnsureSort();
			var itemCount = Mathf.Min (count, this.m_Entries.Count);
			for (int itemIndex = 0; itemIndex < itemCount; itemIndex++) 
			{
				scores.Add (this.m_Entries [itemIndex]);
			}
		}
		private void AddNewScore(int value)
		{
			// Sorted first, so entry 0 is the best kept score when the new one is compared to it.
			EnsureSort();
			this.m_LastEntry = new ScoreEntry(value);
			this.m_Entries.Add(this.m_LastEntry);
			// The new entry stays at the end until the next sort.
			this.m_RequireSort = true;
			this.m_IsLastScoreTheHighScore = this.m_LastEntry.score > this.m_Entries[0].score;
		}

		/// <summary>
		/// Scans linearly for the first stored score strictly lower than the given one, and returns
		/// Count when none is lower.
		/// </summary>
		private int GetScoreIndex(int score)
		{
			EnsureSort();
			for (int entryIndex = 0; entryIndex < this.m_Entries.Count; entryIndex++)
			{
				if (score > this.m_Entries[entryIndex].score)
				{
					return entryIndex;
				}
			}

			return this.m_Entries.Count;
		}

		private void InsertAt(int scoreIndex, int score)
		{
			this.m_Entries.Insert(scoreIndex, new ScoreEntry(score));
			this.m_RequireSort = true;
		}

		private void RemoveLast()
		{
			this.m_Entries.RemoveAt(this.m_Entries.Count - 1);
			this.m_RequireSort = true;
		}

		private void EnsureSort()
		{
			if (this.m_RequireSort)
			{
				this.m_Entries.Sort(Comparer);
				this.m_RequireSort = false;
			}
		}
	}

	[Serializable]
	internal class ScoreEntry : IScore
	{
		private int m_Score;
		private long m_LastUpdatedTimestamp;

		public ScoreEntry()
		{
			// Stamped once at creation with the current UTC time in Unix seconds. The private
			// field is never changed afterwards.
			this.m_LastUpdatedTimestamp = Timestamp.Now;
		}

		public ScoreEntry(int score) : this()
		{
			this.m_Score = score;
		}

		public int score
		{
			get { return this.m_Score; }
		}

		public long lastUpdatedTimestamp
		{
			get { return this.m_LastUpdatedTimestamp; }
		}

		public DateTime lastUpdated
		{
			// A timestamp outside DateTime's range converts to the epoch.
			get { return Timestamp.ToDateTime(this.m_LastUpdatedTimestamp); }
		}
	}
}
