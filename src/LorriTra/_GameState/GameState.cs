/*
 * Owns the saved game state and exposes it through static accessors. One GameState component
 * registers itself in OnEnable, loads the data file from persistentDataPath, and hands out its
 * score, scoring-session, audio and app-session stores. Without an instance, the accessors return
 * Empty objects that log a warning and return defaults. Each frame, Update checks the stores'
 * dirty flags, clears them and schedules one end-of-frame save, while quitting saves
 * synchronously. Scores not yet sent are pushed to the social leaderboards once the local user is
 * authenticated.
 */
namespace LorriTra._GameState
{
    using LorriTra;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Formatters.Binary;
    using UnityEngine;
    using UnityEngine.SocialPlatforms;

	/// <summary>
	/// GameState.scores returns this when there is no instance. It reports no scores,
	/// scoreWasSentToSocialPlatform is true, and RegisterNewScore returns -1, the same value as a
	/// score that did not rank.
	/// </summary>
	public class EmptyScoreDB : IScoreDB
	{
		private static EmptyScoreDB m_Default = new EmptyScoreDB();

		public static IScoreDB Default
		{
			get { return m_Default; }
		}

		public int highScore
		{
			get
			{
				Debug.LogWarning("Using Empty Service");
				return 0;
			}
		}

		public int cumulatedHighScore
		{
			get
			{
				Debug.LogWarning("Using Empty Service");
				return 0;
			}
		}

		public int cumulatedHighScoreCount
		{
			get
			{
				Debug.LogWarning("Using Empty Service");
				return 0;
			}
		}

		public int lastScore
		{
			get
			{
				Debug.LogWarning("Using Empty Service");
				return 0;
			}
		}

		public bool isLastScoreTheHighScore
		{
			get
			{
				Debug.LogWarning("Using Empty Service");
				return false;
			}
		}

		public bool hasHighScore
		{
			get
			{
				Debug.LogWarning("Using Empty Service");
				return false;
			}
		}

		public bool scoreWasSentToSocialPlatform
		{
			get
			{
				Debug.LogWarning("Using Empty Service");
				return true;
			}
		}

		public void SetScoreWasSentToSocialPlatform()
		{
			Debug.LogWarning("Using Empty Service");
		}

		public int RegisterNewScore(int highScore)
		{
			Debug.LogWarning("Using Empty Service");
			return -1;
		}

		public void GetOrderedScores(int numberOfItems, System.Collections.Generic.List<IScore> scores)
		{
			Debug.LogWarning("Using Empty Service");
		}
	}

	public class GameState : MonoBehaviour
	{
		[SerializeField]
		private int m_NumberOfStoredScores = 10;

		/// <summary>
		/// This is loaded lazily and stays null until InitializeGameState runs.
		/// </summary>
		private GameStateData m_GameStateData;

		private const string LocalStorageFilename = "GameState.db";

		/// <summary>
		/// Holds the running save coroutine, or null. While it is non-null, further scheduling is
		/// blocked, so several dirty flags in one frame cause a single write.
		/// </summary>
		private IEnumerator m_SaveStorage;

		private static GameState s_Instance = null;

		/// <summary>
		/// Any read through this property, including from Update or OnApplicationQuit, first loads
		/// the file if that has not happened yet.
		/// </summary>
		private GameStateData gameState
		{
			get
			{
				if (m_GameStateData == null)
				{
					InitializeGameState();
				}

				return m_GameStateData;
			}
		}

		private bool isGameStateInitialized
		{
			get { return m_GameStateData != null; }
		}

		/// <summary>
		/// Called from OnEnable and by the leaderboard button after sign-in. A failed sign-in, or
		/// having no instance, does nothing.
		/// </summary>
		public static void OnSocialUserAuthenticated(bool success)
		{
			if (success && s_Instance != null)
			{
				s_Instance.SendScoreToSocialPlatform();
			}
		}

		/// <summary>
		/// Without an enabled GameState, the static accessors fall back to the shared Empty
		/// services.
		/// </summary>
		public static IScoreDB scores
		{
			get { return s_Instance != null ? s_Instance.gameState.scores : EmptyScoreDB.Default; }
		}

        public static IScoringSessionDB scoringSession
		{
			get { return s_Instance != null ? s_Instance.gameState.scoringSession : EmptyScoringSessionDB.Default; }
		}

		public static IAudioPrefs audio
		{
			get { return s_Instance != null ? s_Instance.gameState.audio : EmptyAudioPrefs.Default; }
		}

		public static IAppSessionDB appSessions
		{
			get { return s_Instance != null ? s_Instance.gameState.appSessions : EmptyAppSessionDB.Default; }
		}

		private void OnEnable()
		{
			// The instance is registered before loading so that the static accessors work from
			// here on; the last GameState to be enabled wins.
			s_Instance = this;

			// Let's initialize the game here
			InitializeGameState();

			// A score not yet sent is pushed now if the user is already signed in, otherwise from
			// the sign-in callback.
			if (!gameState.scores.scoreWasSentToSocialPlatform)
			{
				if (Social.localUser.authenticated)
				{
					OnSocialUserAuthenticated(true);
				}
				else
				{
					Social.localUser.Authenticate(OnSocialUserAuthenticated);
				}
			}

			gameState.appSessions.StartSession();
		}

		/// <summary>
		/// Pausing closes the uptime session, which marks it dirty so that a later Update schedules
		/// a save. Resuming restarts the clock.
		/// </summary>
		private void OnApplicationPause(bool paused)
		{
			if (paused)
			{
				gameState.appSessions.EndSession();
			}
			else
			{
				gameState.appSessions.StartSession();
			}
		}

		private void OnApplicationQuit()
		{
			gameState.appSessions.EndSession();
			// Writes synchronously, because an end-of-frame coroutine save would need a later
			// frame.
			SaveGameStateDataToFile(m_GameStateData);
		}

        /// <summary>
        /// Each store is cleared right after scheduling. The save reads the data at the end of the
        /// frame, so changes made later in the same frame are still written.
        /// </summary>
        private void Update()
		{
			if (gameState.audio.isDirty)
			{
				Schedule_SaveStorage();
				gameState.audio.ResetToClean();
			}

			if (gameState.appSessions.isDirty)
			{
				Schedule_SaveStorage();
				gameState.appSessions.ResetToClean();
			}

			if (gameState.scores.isDirty)
			{
				Schedule_SaveStorage();
				gameState.scores.ResetToClean();
			}

			if (gameState.scoringSession.isDirty)
			{
				Schedule_SaveStorage();
				gameState.scoringSession.ResetToClean();
			}
		}

		/// <summary>
		/// Posts the best score and the sum of the stored scores, then marks them as sent. The flag
		/// is set whether or not the leaderboard accepted the scores, since ReportScore returns
		/// before its result arrives.
		/// </summary>
		private void SendScoreToSocialPlatform()
		{
			Leaderboard.ReportScore(gameState.scores.highScore);
			Leaderboard.ReportCumulatedScore(gameState.scores.cumulatedHighScore);

			gameState.scores.SetScoreWasSentToSocialPlatform();
		}

		private void InitializeGameState()
		{
			if (m_GameStateData == null)
			{
				m_GameStateData = LoadGameStateDataFromFile();
				// The stored-score limit always comes from the inspector and overrides any value
				// saved in the file.
				m_GameStateData.scores.numberOfStoredScores = m_NumberOfStoredScores;
				// Applies the loaded mute flag to Audio at startup.
				Audio.muteEnabled = m_GameStateData.audio.muteEnabled;
			}
		}

		private void Schedule_SaveStorage()
		{
			if (m_SaveStorage != null)
			{
				return;
			}

			m_SaveStorage = SaveStorage();
            this.StartCoroutine(m_SaveStorage);
		}

		private IEnumerator SaveStorage()
		{
			// Waits until the end of the frame so that every change made in this frame goes into
			// one write.
			yield return new WaitForEndOfFrame();
			SaveGameStateDataToFile(m_GameStateData);
			m_SaveStorage = null;
		}

		/// <summary>
		/// Writes the data with BinaryFormatter. Truncate overwrites an existing file and CreateNew
		/// makes a new one. Errors are only logged, so the caller carries on either way.
		/// </summary>
		private void SaveGameStateDataToFile(GameStateData value)
		{
			if (m_GameStateData != null)
			{
				var filepath = Path.Combine(Application.persistentDataPath, LocalStorageFilename);
				FileMode fileMode = FileMode.CreateNew;
				FileAccess fileAccess = FileAccess.Write;

				if (File.Exists(filepath))
				{
					fileMode = FileMode.Truncate;
				}

				var bf = new BinaryFormatter();
				FileStream file = null;
				try
				{
					file = new FileStream(filepath, fileMode, fileAccess);
					bf.Serialize(file, value);
				}
				catch (Exception e)
				{
					Debug.LogError(e);
				}
				finally
				{
					if (file != null)
					{
						file.Dispose();
					}
				}
			}
		}

		/// <summary>
		/// Reads the file with a binder that accepts only known types. A missing file, an
		/// unreadable file or one of the wrong type yields fresh default data, and read errors are
		/// logged.
		/// </summary>
		private GameStateData LoadGameStateDataFromFile()
		{
			GameStateData gameState = null;
			var filepath = Path.Combine(Application.persistentDataPath, LocalStorageFilename);

			if (File.Exists(filepath))
			{
				var bf = new BinaryFormatter();
				bf.Binder = new GameStateBinder();
				FileStream file = null;
				try
				{
					file = new FileStream(filepath, FileMode.Open, FileAccess.Read);
					gameState = bf.Deserialize(file) as GameStateData;
				}
				catch (Exception e)
				{
					Debug.LogError(e);
				}
				finally
				{
					if (file != null)
					{
						file.Dispose();
					}
				}
			}

			// This covers both a missing file and a failed or mistyped read.
			if (gameState == null)
			{
				gameState = new GameStateData();
			}

			return gameState;
		}

		/// <summary>
		/// Limits deserialization to the game-state types listed here. Any other type name in the
		/// stream throws, and LoadGameStateDataFromFile catches that and falls back to default
		/// data.
		/// </summary>
		private sealed class GameStateBinder : SerializationBinder
		{
			private static readonly Type[] s_AllowedTypes =
			{
				typeof(GameStateData),
				typeof(ScoreDB),
				typeof(ScoreEntry),
				typeof(ScoreEntry[]),
				typeof(List<ScoreEntry>),
				typeof(ScoringSessionDB),
				typeof(ScoringSessionEntry),
				typeof(ScoringSessionEntry._Round),
				typeof(ScoringSessionEntry._Round[]),
				typeof(List<ScoringSessionEntry._Round>),
				typeof(AudioPrefs),
				typeof(AppSessionDB)
			};

			public override Type BindToType(string assemblyName, string typeName)
			{
				foreach (var allowedType in s_AllowedTypes)
				{
					// Types are matched by full type name only; the assembly name is ignored.
					if (allowedType.FullName == typeName)
					{
						return allowedType;
					}
				}

				throw new SerializationException("Unexpected type in game state: " + typeName);
			}
		}
	}
}
