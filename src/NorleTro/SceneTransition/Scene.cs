/*
 * A plain data pair: a scene's name and its build index.
 */
namespace NorleTro.SceneTransition
{
	internal class Scene
	{
		public string SceneName;
		public int BuildIndex;
	}
}
