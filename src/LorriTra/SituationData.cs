/*
 * Stores generated values per tag, with each value paired with a metadata dictionary at the same
 * list index.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace LorriTra
{
	[System.Serializable]
	public class SituationData
	{
		[System.Serializable]
		[JsonObject(MemberSerialization.OptIn)]
		public class _SituationData
		{
			public List<object> values;
			public List<Dictionary<string, string>> metadatas;
		}

		[JsonConverter(typeof(ClassJsonConverter))]
		public Dictionary<string, _SituationData> situationData
		{
			get { return m_SituationData; }
			set { m_SituationData = value; }
		}

		Dictionary<string , _SituationData> m_SituationData = new Dictionary<string , _SituationData>();

		public bool HasTag(string tag)
		{
			return m_SituationData.ContainsKey(tag);
		}

		public List<object> GetValues(string tag)
		{
			// Throws KeyNotFoundException for an unknown tag, so check HasTag first.
			return m_SituationData[tag].values;
		}

		public List<Dictionary<string, string>> GetMetadatas(string tag)
		{
			return m_SituationData[tag].metadatas;
		}

		/// <summary>
		/// On first use, creates the tag entry and any null list, then appends the value and its
		/// metadata together so index i of values matches index i of metadatas. For example, two
		/// calls for tag A give values [v1,v2] and metadatas [m1,m2].
		/// </summary>
		public void AddValues(string tag, Dictionary<string, string> metadatas , object value)
		{
			if(!m_SituationData.ContainsKey(tag))
			{
				m_SituationData.Add(tag , new _SituationData());
			}

			if(m_SituationData[tag].values == null)
			{
				m_SituationData[tag].values = new List<object>();
			}

			if(m_SituationData[tag].metadatas == null)
			{
				m_SituationData[tag].metadatas = new List<Dictionary<string, string>>();
			}

			m_SituationData[tag].values.Add(value);
			m_SituationData[tag].metadatas.Add(metadatas);
		}

	}
}
