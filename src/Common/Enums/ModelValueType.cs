namespace Common.Enums
{
	/// <summary>
	/// The types a model's setting can have.
	/// </summary>
	public enum ModelValueType
	{
		FLOAT,
		INT
	}
}
