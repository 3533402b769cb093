using UnityEngine;

namespace Common.Managers
{
	/// <summary>
	/// Base of the scene's managers, one of each kind, reached through Get.
	/// </summary>
	public class Manager : MonoBehaviour
	{
		/// <summary>
		/// Finds the scene's manager of type T, or makes one on a new game object.
		/// </summary>
		/// <typeparam name="T">The manager's type.</typeparam>
		public static T Get<T>() where T : Manager
		{
			T manager = FindObjectOfType<T>();

			if (manager == null)
			{
				manager = new GameObject(typeof(T).Name).AddComponent<T>();
			}

			return manager;
		}
	}
}
