using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public abstract class SingletonScriptableObject<T> : ScriptableObject where T : ScriptableObject {
	// a reference to the actual runtime object
	private static T _instance;

	// a static instance variable to hold all the data
	public static T Instance {
		get 
		{
			// if a reference to the runtime object is not set - try to find the existing runtime object
			if (!_instance)
			{
				_instance = Resources.FindObjectsOfTypeAll<T>().FirstOrDefault();
	
				// if still failed to find the existing one, create a new runtime object
				if (!_instance)
				{
					_instance = CreateInstance<T>();
				}	
			}
			return _instance;
		}
	}

	protected string FromDictionaryToJson(Dictionary<string, object> dictionary) {
		string json = "{";

		int count = 0;

		foreach (string key in dictionary.Keys) {
			if (dictionary [key] is string) {
				json += "\"" + key + "\" : \"" + ((string)dictionary [key]).Replace ("\\", "\\\\").Replace ("\"", "\\\"") + "\"";
			} else if (dictionary [key] is List<string>) {
				string temp = string.Join ("\",\"", ((List<string>)dictionary [key]).Select (v => v.Replace ("\\", "\\\\").Replace ("\"", "\\\"")).ToArray ());
				temp = "[\"" + temp + "\"]";
				json += "\"" + key + "\" : " + temp;
			}

			if (count < dictionary.Count - 1) {
				json += ",";
			}

			count++;
		}
		json += "}";
		return json;
	}
}
