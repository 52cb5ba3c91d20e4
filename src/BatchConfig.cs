/*
 * Holds named width, height and angle settings; Find returns the first entry whose name equals the
 * tag, otherwise defaultConfig.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu (fileName = "BatchConfig")]
public class BatchConfig : ScriptableObject
{
	[System.Serializable]
	public class Config
	{
		public string name;
		public int width;
		public int height;
		public int angle;
	}

	public Config defaultConfig;
	public List<Config> config;

	public Config Find (string tag)
	{
		var found = config.Find (conf => {
				return conf.name == tag;
		});

		if (found == null) {
			found = defaultConfig;
		}

		return found;
	}
}
