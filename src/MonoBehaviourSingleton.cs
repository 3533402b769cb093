using UnityEngine;

/// <summary>
/// Base of the behaviours that the scene holds once. <see cref="get"/> finds the scene's instance
/// or makes one.
/// </summary>
public class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviourSingleton<T>
{
	private static T instance;

	/// <summary>
	/// The scene's T, found with FindObjectOfType, else a new game object with a T added. Init is
	/// called once on it when it is first found or made; a destroyed instance is looked up again.
	/// </summary>
	public static T get
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<T>();

				if (instance == null)
				{
					instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}

				instance.Init();
			}

			return instance;
		}
	}

	/// <summary>
	/// Called once when the instance is first found or made.
	/// </summary>
	public virtual void Init()
	{
	}
}
