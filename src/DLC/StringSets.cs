/*
 * Holds a named set of string key/value pairs read from JSON. Update merges another set into this
 * one without any version check.
 */
using UnityEngine;
using SimpleJSON;

namespace DLC
{
	public class StringSets
	{
		public string SetId = string.Empty;
		public SerializableDictionary<string, string> Items = new SerializableDictionary<string, string>();

		public StringSets()
		{
		}

		public StringSets(JSONNode node)
		{
			this.SetId = (string)node["set_id"];
			JSONArray itemsArray = node["items"] as JSONArray;

			foreach (JSONNode item in itemsArray)
			{
				string key = (string)item["key"];
				string value = (string)item["value"];

				// Pairs are added with Add, so the JSON is expected to list each key only once.
				this.Items.Add(key, value);
			}
		}

		public void Update(StringSets stringSet)
		{
			this.SetId = stringSet.SetId;
			// Existing keys are overwritten and new keys are added. Keys missing from the incoming
			// set are never removed.
			foreach (var item in stringSet.Items)
			{
				if (this.Items.ContainsKey(item.Key))
				{
					this.Items[item.Key] = item.Value;
				}
				else
				{
					this.Items.Add(item.Key, item.Value);
				}
			}
		}
	}
}
