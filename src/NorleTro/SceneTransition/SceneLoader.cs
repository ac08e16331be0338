using UnityEngine.SceneManagement;

namespace NorleTro.SceneTransition
{
	/// <summary>
	/// Opens a scene by its build index: 0 the menu, 1 the game.
	/// </summary>
	public static class SceneLoader
	{
		public static void LoadScene(int buildIndex)
		{
			SceneManager.LoadScene(buildIndex);
		}
	}
}
