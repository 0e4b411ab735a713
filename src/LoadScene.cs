using UnityEngine.SceneManagement;

public static class LoadScene
{
	/// <summary>
	/// Scene names are lower case ("store", "initialization"); callers write "Store" too.
	/// </summary>
	public static void LoadLevel(string sceneName)
	{
		SceneManager.LoadScene(sceneName.ToLowerInvariant());
	}
}
