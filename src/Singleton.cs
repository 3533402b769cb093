/// <summary>
/// Plain class made once, when first asked for.
/// </summary>
public class Singleton<T> where T : class, new()
{
	private static T instance;

	/// <summary>
	/// The one instance of T, made on first use.
	/// </summary>
	public static T get
	{
		get
		{
			if (instance == null)
			{
				instance = new T();
			}

			return instance;
		}
	}
}
