/*
 * Raises the raw JSON string, then parses it and, for each configured entry, looks up a path and
 * raises that entry's event with the value found.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using Newtonsoft.Json.Linq;


namespace LorriTra
{
	public class JSONToValue : MonoBehaviour
	{
		[Header( "API" )]
		[SerializeField]
		private string m_JSONString;

		[Header( "Events" )]
    public TypedUnityEvents.StringEvent onJSON = new TypedUnityEvents.StringEvent();
    public StringProperty[] onStringProperties = new StringProperty[] {};


    public string jsonString { get { return m_JSONString; } set { m_JSONString = value; } }


    public void SetAndTrigger( string jsonString )
    {
      this.jsonString = jsonString;
      Trigger();
    }

    public void Trigger()
    {
      // This is raised before parsing, so it fires even for invalid JSON.
      onJSON.Invoke( m_JSONString );

      try
      {
        JObject json = JObject.Parse( m_JSONString );
        for ( int i = 0 ; i < onStringProperties.Length ; ++i )
        {
          // A path that matches nothing gives null, which makes rawValue null and falls back to
          // defaultValue, as an empty value does.
          JToken token = json.SelectToken( onStringProperties[i].path );

          string rawValue = token?.ToString();
          string value = string.IsNullOrEmpty( rawValue ) ? onStringProperties[i].defaultValue : rawValue;

          onStringProperties[i].onTrigger.Invoke( value );
        }
      }
      catch ( Exception exception )
      {
        // An exception stops the loop, so entries handled before it keep the events they already
        // raised and later entries get none.
        Logger.LogError( this, exception.Message, "ER000" );
      }
    }

		[Serializable]
    public class StringProperty
    {
			public string path;
			public string defaultValue;
      public TypedUnityEvents.StringEvent onTrigger = new TypedUnityEvents.StringEvent();
    }
	}
}
