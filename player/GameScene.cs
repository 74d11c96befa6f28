using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds in code what the Unity scene and its prefabs held. Every GUIStyle and Texture2D is a blank
/// placeholder named after its field, less "its" and "Style"/"Picture".
/// </summary>
public static class GameScene
{
	public static void Build()
	{
		string assets = Path.Combine(System.AppContext.BaseDirectory, "assets");

		GameObject cubeLink = Prefab("CubeLink");
		Add<Renderer>(cubeLink);
		GameObject gameCube = Prefab("GameCube");
		Add<GameCubeAction>(gameCube);
		Add<GameCubeConnector>(gameCube);
		Add<GameCubeRule>(gameCube).itsCubeLink = cubeLink;
		Add<StandbyQueue>(gameCube);
		Add<ParticleSystem>(gameCube);
		Add<BoxCollider>(gameCube);
		GameObject menuBgm = Bgm("MenuBgm", 8, 16);
		// 140 beats a minute counted in sixteenths: 8 bars a loop, 16 beats a bar and a cube.
		GameObject gameBgm = Bgm("GameBgm", 13.714286f, 128);
		GameObject helpInfo = Prefab("HelpInfo");
		Add<HelpManager>(helpInfo).itsHelpText = new[] {
			Text(assets, "help1.txt"), Text(assets, "help2.txt"), Text(assets, "help3.txt") };
		Add<ScreenManagerGui>(helpInfo);

		var world = new GameObject("GameWorldController");
		Add<MasterController>(world);
		MenuManager menu = Add<MenuManager>(world);
		menu.itsBgm = menuBgm;
		menu.itsHelpInfo = helpInfo;
		Add<GameSequence>(world).itsBgm = gameBgm;
		Add<ScoreManager>(world);
		Add<TitleDisplay>(world).itsVersionText = Text(assets, "version.txt");
		Add<ScreenManagerGui>(world);
		Add<ScreenCapture>(world);

		var cubes = new GameObject("GameCubes");
		cubes.transform.parent = world.transform;
		Add<GameCubesManager>(cubes).itsGameCube = gameCube;
		// A landing cube makes what it hits its parent, so the floor has a connector too.
		var floor = new GameObject("Floor");
		floor.transform.parent = cubes.transform;
		floor.transform.position = new Vector3(0, -5.5f, 0);
		Add<BoxCollider>(floor).size = new Vector3(8, 1, 1);
		Add<GameCubeConnector>(floor);

		var mainCamera = new GameObject("Main Camera");
		Add<Camera>(mainCamera);
		Add<ScreenManagerCamera>(mainCamera);
		var screen = new GameObject("Screen");
		Add<Camera>(screen);
		ScreenManager screenManager = Add<ScreenManager>(screen);
		screenManager.itsStandardWidth = 800;
		screenManager.itsStandardHeight = 600;
	}

	static GameObject Prefab(string name)
	{
		var prefab = new GameObject(name);
		prefab.SetActive(false);
		return prefab;
	}

	static GameObject Bgm(string name, float loopTime, int beatTotal)
	{
		GameObject bgm = Prefab(name);
		Add<AudioSource>(bgm);
		BgmPlayer player = Add<BgmPlayer>(bgm);
		player.itsAudioClip = new AudioClip();
		player.itsLoopTime = loopTime;
		player.itsBeatTotal = beatTotal;
		player.itsStartOffset = 0;
		return bgm;
	}

	static TextAsset Text(string folder, string file) => new TextAsset(File.ReadAllText(Path.Combine(folder, file)));

	/// <summary>Adds the component and gives each of its style and picture fields a placeholder.</summary>
	static T Add<T>(GameObject target) where T : Component, new()
	{
		T component = target.AddComponent<T>();
		foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			string name = field.Name.Substring(field.Name.StartsWith("its") ? 3 : 0).Replace("Style", "").Replace("Picture", "");
			if (field.FieldType == typeof(GUIStyle)) field.SetValue(component, new GUIStyle { name = name });
			if (field.FieldType == typeof(Texture2D)) field.SetValue(component, new Texture2D { name = name });
		}
		return component;
	}
}
