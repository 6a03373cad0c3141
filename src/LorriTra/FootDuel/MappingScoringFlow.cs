/*
 * Binds the scoring flow's displays and animator. After each deserialization, inspector arrays of
 * LogicViewBaseObject become typed lists by casting every non-null entry's LogicObject to
 * IValueDisplayLogic of int or float. Getters hand out array copies of those lists and setters
 * write one value to every display in a group. Separate update methods refresh the displays, so a
 * value change shows only after its update call. Score highlight and visibility are driven through
 * bool parameters on one Animator.
 */
using LorriTra.FootDuel;
using System.Collections.Generic;
using UnityEngine;

namespace LorriTra.FootDuel
{
	#region Interfaces
	/// <summary>
	/// This interface defines the bindings needed to display the time clock.
	/// </summary>
	public interface IMappingTimer
	{
		IValueDisplayLogic<float>[] TimerDisplays { get; }
	}

	/// <summary>
	/// This interface defines the bindings needed to display the current difficulty.
	/// </summary>
	public interface IMappingDifficulty
	{
		IValueDisplayLogic<int>[] DifficultyDisplays { get; }
	}

	/// <summary>
	/// This interface defines the bindings needed to display the number of lives.
	/// </summary>
	public interface IMappingLives
	{
		IValueDisplayLogic<int>[] LiveDisplays { get; }
	}

	/// <summary>
	/// This interface defines the bindings needed to display the score
	/// </summary>
	public interface IMappingScore
	{
		IValueDisplayLogic<int>[] ScoreDisplays { get; }
		IValueDisplayLogic<int>[] HighScoreDisplays { get; }
		void SetHighScore(int value);
		void UpdateHighScoreDisplay();
		void SetIsCurrentScoreTheHighScore (bool value);
	}

	/// <summary>
	/// Implemented through the animator's visibility bool; calls do nothing when that animator is
	/// missing or inactive.
	/// </summary>
	public interface IMappingVisibility
	{
		void Hide();
		void Show();
	}

	/// <summary>
	/// Define los bindings necesarios para el flujo de puntuación.
	/// </summary>
    public interface IMappingScoringFlow : IMappingTimer, IMappingDifficulty, IMappingLives, IMappingScore, IMappingVisibility
    {
        #region GoalPostView
		/// <summary>
		/// Sets the value on every distance display without refreshing it; call
		/// UpdateDistanceDisplays afterwards to show it.
		/// </summary>
		void SetDistance (float distance);
		void UpdateDistanceDisplays ();
        #endregion
    }
	#endregion

	/// <summary>
	/// Un mapeo específico utilizado por la lógica del flujo de puntuación.
	/// </summary>
    public class MappingScoringFlow : MappingBase, IMappingScoringFlow, ISerializationCallbackReceiver
    {
		/// <summary>
		/// Each non-null entry's LogicObject must implement IValueDisplayLogic of the type used by
		/// the matching typed list, or OnAfterDeserialize throws InvalidCastException; null entries
		/// are skipped.
		/// </summary>
		[Header ("Mapping"), SerializeField]
        private LogicViewBaseObject[] m_TimerDisplays = new LogicViewBaseObject[0];
		[SerializeField]
        private LogicViewBaseObject[] m_DifficultyDisplays = new LogicViewBaseObject[0];
		[SerializeField]
		private LogicViewBaseObject[] m_LiveDisplays = new LogicViewBaseObject[0];
		[SerializeField]
        private LogicViewBaseObject[] m_ScoreDisplays = new LogicViewBaseObject[0];
		[SerializeField]
        private LogicViewBaseObject[] m_HighScoreDisplays = new LogicViewBaseObject[0];
        [SerializeField] 
        private LogicViewBaseObject[] m_DistanceDisplays = new LogicViewBaseObject[0];

		[Header ("Animator"), SerializeField]
		private Animator m_Animator;
		/// <summary>
		/// An empty parameter name turns SetIsCurrentScoreTheHighScore into a no-op; the same holds
		/// for the visibility name with Hide and Show.
		/// </summary>
		[SerializeField]
		private string m_IsCurrentScoreTheHighScore_BoolPropertyName = "IsHighScore";
		[SerializeField]
		private string m_IsVisible_BoolPropertyName = "IsVisible";

		/// <summary>
		/// Typed views of the serialized arrays, rebuilt from scratch in OnAfterDeserialize; the
		/// public members read only these lists.
		/// </summary>
		private List<IValueDisplayLogic<float>> m_TimerDisplays_Typed = new List<IValueDisplayLogic<float>>();
		private List<IValueDisplayLogic<int>> m_DifficultyDisplays_Typed = new List<IValueDisplayLogic<int>>();
        private List<IValueDisplayLogic<float>> m_DistanceDisplays_Typed = new List<IValueDisplayLogic<float>>();
		private List<IValueDisplayLogic<int>> m_LiveDisplays_Typed = new List<IValueDisplayLogic<int>>();
		private List<IValueDisplayLogic<int>> m_ScoreDisplays_Typed = new List<IValueDisplayLogic<int>>();
		private List<IValueDisplayLogic<int>> m_HighScoreDisplays_Typed = new List<IValueDisplayLogic<int>>();

		/// <summary>
		/// ToArray allocates a new array on each access; replacing its elements does not change the
		/// mapping, but the display objects inside are shared.
		/// </summary>
		public IValueDisplayLogic<float>[] TimerDisplays {
			get {
				return this.m_TimerDisplays_Typed.ToArray();
			}
		}

		public IValueDisplayLogic<int>[] DifficultyDisplays {
			get {
				return this.m_DifficultyDisplays_Typed.ToArray();
			}
		}
		
		public IValueDisplayLogic<int>[] LiveDisplays {
			get {
				return this.m_LiveDisplays_Typed.ToArray();
			}
		}
		
		public IValueDisplayLogic<int>[] ScoreDisplays {
			get {
				return this.m_ScoreDisplays_Typed.ToArray();
			}
		}
		
		public IValueDisplayLogic<int>[] HighScoreDisplays {
			get {
				return this.m_HighScoreDisplays_Typed.ToArray();
			}
		}

		public void SetDistance (float distance)
		{
			for (int i = 0; i < this.m_DistanceDisplays_Typed.Count; i++)
			{
				this.m_DistanceDisplays_Typed[ i ].value = distance;
			}
		}

		public void UpdateDistanceDisplays ()
		{
			for (int i = 0; i < this.m_DistanceDisplays_Typed.Count; i++)
			{
				this.m_DistanceDisplays_Typed[ i ].UpdateDisplay();
			}
		}
		
		/// <summary>
		/// Only stores the value; UpdateHighScoreDisplay must follow for it to be shown.
		/// </summary>
		public void SetHighScore (int value)
		{
			for (int i=0;i<this.m_HighScoreDisplays_Typed.Count;i++)
			{
				this.m_HighScoreDisplays_Typed[i].value = value;
			}
		}
		
		public void UpdateHighScoreDisplay ()
		{
			for (int i=0;i<this.m_HighScoreDisplays_Typed.Count;i++)
			{
				this.m_HighScoreDisplays_Typed[i].UpdateDisplay();
			}
		}

		/// <summary>
		/// Ignored unless the animator is assigned, active and enabled, so a value set while it is
		/// inactive is lost rather than applied later.
		/// </summary>
		public void SetIsCurrentScoreTheHighScore (bool value)
		{
			if (!string.IsNullOrEmpty (this.m_IsCurrentScoreTheHighScore_BoolPropertyName) && 
				this.m_Animator != null && 
				this.m_Animator.isActiveAndEnabled)
			{
				this.m_Animator.SetBool(this.m_IsCurrentScoreTheHighScore_BoolPropertyName, value);
			}
		}

		/// <summary>
		/// Hide and Show differ only in the bool written; the guards are checked in order, so a
		/// null animator short-circuits before isActiveAndEnabled is read.
		/// </summary>
		public void Hide ()
		{
			if (this.m_Animator != null && 
			    this.m_Animator.isActiveAndEnabled && 
			    !string.IsNullOrEmpty( this.m_IsVisible_BoolPropertyName ))
			{
				this.m_Animator.SetBool( this.m_IsVisible_BoolPropertyName, false );
			}
		}

		public void Show ()
		{
			if (this.m_Animator != null && 
			    this.m_Animator.isActiveAndEnabled && 
			    !string.IsNullOrEmpty( this.m_IsVisible_BoolPropertyName ))
			{
				this.m_Animator.SetBool( this.m_IsVisible_BoolPropertyName, true );
			}
		}

        #region ISerializationCallbackReceiver implementation
        /// <summary>
        /// Each list is cleared first so repeated deserialization does not add duplicates. Example:
        /// three timer entries with the middle one null give a typed list of two, in their original
        /// order.
        /// </summary>
        public void OnAfterDeserialize ()
        {
			this.m_TimerDisplays_Typed.Clear();
			for (int i=0;i<this.m_TimerDisplays.Length;i++)
			{
				if (this.m_TimerDisplays[i] == null) continue;
				this.m_TimerDisplays_Typed.Add((IValueDisplayLogic<float>)this.m_TimerDisplays[i].LogicObject);
			}

			this.m_DifficultyDisplays_Typed.Clear();
			for (int i=0;i<this.m_DifficultyDisplays.Length;i++)
			{
				if (this.m_DifficultyDisplays[i] == null) continue;
				this.m_DifficultyDisplays_Typed.Add((IValueDisplayLogic<int>)this.m_DifficultyDisplays[i].LogicObject);
			}

			this.m_LiveDisplays_Typed.Clear();
			for (int i=0;i<this.m_LiveDisplays.Length;i++)
			{
				if (this.m_LiveDisplays[i] == null) continue;
				this.m_LiveDisplays_Typed.Add((IValueDisplayLogic<int>)this.m_LiveDisplays[i].LogicObject);
			}

			this.m_ScoreDisplays_Typed.Clear();
			for (int i=0;i<this.m_ScoreDisplays.Length;i++)
			{
				if (this.m_ScoreDisplays[i] == null) continue;
				this.m_ScoreDisplays_Typed.Add((IValueDisplayLogic<int>)this.m_ScoreDisplays[i].LogicObject);
			}

			this.m_HighScoreDisplays_Typed.Clear();
			for (int i=0;i<this.m_HighScoreDisplays.Length;i++)
			{
				if (this.m_HighScoreDisplays[i] == null) continue;
				this.m_HighScoreDisplays_Typed.Add((IValueDisplayLogic<int>)this.m_HighScoreDisplays[i].LogicObject);
			}

            this.m_DistanceDisplays_Typed.Clear();
            // Unlike the other arrays, this one is checked for null before the loop.
            if (this.m_DistanceDisplays != null)
            {
                for (int i=0;i<this.m_DistanceDisplays.Length;i++)
                {
                    if (this.m_DistanceDisplays[i] == null) continue;
                    this.m_DistanceDisplays_Typed.Add((IValueDisplayLogic<float>)this.m_DistanceDisplays[i].LogicObject);
                }
            }
        }

        /// <summary>
        /// Nothing to write back; the typed lists are derived and are not serialized.
        /// </summary>
        public void OnBeforeSerialize ()
        { }
        #endregion
    }
}
