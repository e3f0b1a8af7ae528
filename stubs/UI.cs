// Stand-in for Unity's UI (UnityEngine.UI: Text, Image, Button) and scene manager
// (UnityEngine.SceneManagement): only the members that the game, the host and the tests call.
namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Button : Behaviour
	{
		public bool interactable = true;
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public int buildIndex;
	}

	// A load takes effect at the end of the frame.
	public static class SceneManager
	{
		public static void LoadScene(int sceneBuildIndex) => Engine.RequestScene(sceneBuildIndex);
		public static Scene GetActiveScene() => new Scene { buildIndex = Engine.activeScene };
	}
}
