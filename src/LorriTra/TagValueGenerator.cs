/*
 * Produces random situation values. TagValueGeneratorBase runs a weighted roulette per weight
 * group, asks the subclass for a value for the chosen tag, attaches that tag's configured metadata
 * and appends both to a SituationData. RandomVector3Generator supplies a wind angle and magnitude
 * drawn through two curves. WindGenerator draws the same pair directly and scales the magnitude by
 * a WindFactor it resolves on enable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;
using Behave.Runtime;
using Behave.Unity.Plugin;
using Newtonsoft.Json;
using LorriTra.Context;

namespace LorriTra
{
	public abstract class TagValueGeneratorBase : MonoBehaviour
	{
		[Serializable]
		public struct _TagMetadata
		{
			public string tag;
			public string key;
			public string value;
		}

		[Serializable]
		protected class TagWeightPair
		{
			[SerializeField]
			string m_Tag;

			[SerializeField]
			[Range(0.0f , 1.0f)]
			float m_Weight;

			public string Tag { get { return m_Tag; } }
			public float Weight { get { return m_Weight; } }
		}

		[Serializable]
		protected class TagGenerationWeights
		{
			[SerializeField]
			List<TagWeightPair> m_TagWeights;

			public List<TagWeightPair> TagWeights { get { return m_TagWeights; } }
		}

		[Header("Tag Weights")]
		[SerializeField]
		protected List<TagGenerationWeights> m_TagGenerationWeightsList = new List<TagGenerationWeights>();

		[SerializeField]
		protected List<_TagMetadata> m_TagMetadatas = new List<_TagMetadata>();

		protected abstract object GenerateSituationData();

		public virtual void PopulateSituationData(SituationData situationData)
		{
			foreach(TagGenerationWeights weights in m_TagGenerationWeightsList)
			{
				// Draws once per group, so each group yields at most one tag. Weights accumulate
				// in list order and the first tag whose running sum reaches the draw wins. With
				// weights A 0.3 and B 0.5, a draw of 0.6 picks B (0.8 ≥ 0.6), while a draw of 0.9
				// passes both and the group adds nothing.
				float randomRoulette = UnityEngine.Random.value;
				float accumValue = 0.0f;

				foreach(TagWeightPair tagWeight in weights.TagWeights)
				{
					accumValue = accumValue + tagWeight.Weight;

					if(accumValue >= randomRoulette)
					{
						object GenSituationData = GenerateSituationData();

						var metadatas = new Dictionary<string, string>();

						// Collects every metadata entry for the chosen tag; a key listed twice
						// keeps the later value.
						foreach(_TagMetadata tagMetadata in m_TagMetadatas.Where(t => t.tag == tagWeight.Tag))
						{
							metadatas[tagMetadata.key] = tagMetadata.value;
						}

						situationData.AddValues(tagWeight.Tag, metadatas, GenSituationData);

						break;
					}
				}
			}
		}
	}

	public class RandomVector3Generator : TagValueGeneratorBase
	{
		[Header("Generators")]
		[SerializeField , FormerlySerializedAs("m_Random2WindMagnitude")]
		[Tooltip("(X) Random Value [0;1] (u) -> (Y) Wind Acceleration (m/s2)")]
		CurveData m_Random2WindMagnitude;

		[SerializeField , FormerlySerializedAs("m_Random2WindAngle")]
		[Tooltip("(X) Random Value [0;1] (u) -> (Y) Wind Angle From Camera Forward (°)")]
		CurveData m_Random2WindAngle;

		public CurveData random2WindMagnitude
		{
			get { return m_Random2WindMagnitude; }
			set { m_Random2WindMagnitude = value; }
		}

		public CurveData random2WindAngle
		{
			get { return m_Random2WindAngle; }
			set { m_Random2WindAngle = value; }
		}

		protected override object GenerateSituationData ()
		{
			float angle = random2WindAngle.Evaluate ( UnityEngine.Random.Range ( 0.0f, 1.0f ) );
			float magnitude = random2WindMagnitude.Evaluate ( UnityEngine.Random.Range ( 0.0f, 1.0f ) );

			// Packs the angle at index 0 and the magnitude at index 1.
			return new object[]{ angle , magnitude };
		}
	}

	public class WindGenerator : MonoBehaviour
	{
		[Header("Generators")]
		[SerializeField]
		[Tooltip("(X) Random Value [0;1] (u) -> (Y) Wind Acceleration (m/s2)")]
		CurveData m_Random2WindMagnitude;

		[SerializeField]
		[Tooltip("(X) Random Value [0;1] (u) -> (Y) Wind Angle From Camera Forward (°)")]
		CurveData m_Random2WindAngle;

		[Header("Injections")]
		[SerializeField]
		WindFactor m_WindFactor;

		public CurveData random2WindMagnitude
		{
			get { return m_Random2WindMagnitude; }
			set { m_Random2WindMagnitude = value; }
		}

		public CurveData random2WindAngle
		{
			get { return m_Random2WindAngle; }
			set { m_Random2WindAngle = value; }
		}

		public void GenerateWindParams(out float angle , out float magnitude)
		{
			// The angle is drawn before the magnitude, each from its own uniform draw in [0,1]
			// mapped through its curve.
			angle = random2WindAngle.Evaluate ( UnityEngine.Random.Range ( 0.0f, 1.0f ) );
			magnitude = random2WindMagnitude.Evaluate ( UnityEngine.Random.Range ( 0.0f, 1.0f ) );

			if(m_WindFactor != null)
			{
				// For example, a curve result of 2 with Factor 0.5 gives 1; without a WindFactor
				// the curve result is kept.
				magnitude = magnitude * m_WindFactor.Factor;
			}
		}

		void OnEnable()
		{
			PerformInjections();
		}

		void PerformInjections()
		{
			// Passes the current reference and the fixed tag "Wind" to the resolver and keeps what
			// it returns. Calls made before OnEnable use only the serialized reference.
			m_WindFactor = Resolver.GetOrResolveFirstByTag<WindFactor>(m_WindFactor, "Wind" );
		}
	}
}
