using System.Collections.Generic;
using Common.Enums;

namespace Common.Model
{
	/// <summary>
	/// The keys a model holds, each with its type and default value.
	/// </summary>
	public class ModelDescription
	{
		/// <summary>
		/// The type of each key.
		/// </summary>
		internal Dictionary<string, ModelValueType> types = new Dictionary<string, ModelValueType>();

		/// <summary>
		/// The default value of each key.
		/// </summary>
		internal Dictionary<string, object> defaults = new Dictionary<string, object>();

		public ModelDescription(int version)
		{
		}

		/// <summary>
		/// Adds a float key with its default value.
		/// </summary>
		public void AddDescription(string key, float defaultValue)
		{
			this.types[key] = ModelValueType.FLOAT;
			this.defaults[key] = defaultValue;
		}

		/// <summary>
		/// Adds an int key with its default value.
		/// </summary>
		public void AddDescription(string key, int defaultValue)
		{
			this.types[key] = ModelValueType.INT;
			this.defaults[key] = defaultValue;
		}
	}
}
