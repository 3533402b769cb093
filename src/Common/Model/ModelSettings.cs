using System.Collections.Generic;
using System.Globalization;
using Common.Enums;

namespace Common.Model
{
	/// <summary>
	/// A model's values: the description's defaults until valid values replace them.
	/// </summary>
	public class ModelSettings
	{
		private ModelDescription description;

		private Dictionary<string, object> values;

		public ModelSettings(ModelDescription description)
		{
			this.description = description;
			this.values = new Dictionary<string, object>(description.defaults);
		}

		/// <summary>
		/// Gets the value of a float key.
		/// </summary>
		public float GetFloat(string key)
		{
			return (float)this.values[key];
		}

		/// <summary>
		/// Gets the value of an int key.
		/// </summary>
		public int GetInt(string key)
		{
			return (int)this.values[key];
		}

		/// <summary>
		/// Replaces the key's value with the text's, when the description holds the key and the
		/// text parses as its type; otherwise nothing changes.
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="text">Value as text.</param>
		public void TrySet(string key, string text)
		{
			ModelValueType type;

			if (!this.description.types.TryGetValue(key, out type))
			{
				return;
			}

			float floatValue;
			int intValue;

			if (type == ModelValueType.FLOAT && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out floatValue))
			{
				this.values[key] = floatValue;
			}
			else if (type == ModelValueType.INT && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out intValue))
			{
				this.values[key] = intValue;
			}
		}
	}
}
