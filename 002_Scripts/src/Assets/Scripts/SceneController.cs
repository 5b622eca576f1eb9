using System;
using UnityEngine;
using Assets.Scripts;

public class SceneController : MonoBehaviour
{
	/// <summary>
	/// Name of Loading Level
	/// </summary>
	public String LoadingScene = "loading";
	/// <summary>
	/// Name of current level; Usually same as Loading
	/// </summary>
	public String CurrentScene = "loading";
	/// <summary>
	/// Name of destination level
	/// </summary>
	public String SceneToLoad = "main";

	/// <summary>
	/// Minimum time the game has to stay in this level
	/// </summary>
	public float MinWaiting = 2f;

	public NSpriteBase Loading;
	public NSpriteBase LoadingTxt;
	public GameObject[] DestroyList;
	public HSprite BlackScreen;
	public Camera MainActiveCamera;

	#region Private Variables
	private float begin_load;
	private AsyncOperation loading;
	#endregion

	void Awake()
	{
		// Any other scene redirects to the loading scene. The loading scene loads SceneToLoad
		// additively.
		if (CurrentScene != LoadingScene)
		{
			if (Application.loadedLevelName != LoadingScene)
				Application.LoadLevel(LoadingScene);
		}
		else
		{
			if(Loading)
				Loading.animator.RotateZTo(360, new ActionSetting(2, -1, false));

			begin_load = Time.time;
			loading = Application.LoadLevelAdditiveAsync(SceneToLoad); 
		}
	}

	void Update()
	{
		if (loading != null)
		{
			if (loading.isDone)
			{
				// Both conditions must hold: the load has finished and more than MinWaiting
				// seconds have passed.
				if (Time.time - begin_load > MinWaiting)
				{
					loading = null;

					enabled = false;

					// Runs only once, since loading is cleared and Update is disabled first.
					BlackScreen.Visible = false;

					DestroyImmediate(gameObject, true);
					for (int i = 0; i < DestroyList.Length; i++)
						DestroyImmediate(DestroyList[i], true);

					LoadingTxt.animator.FadeTo(0, ActionSetting.PlayAndDie(0.15f));
					if(Loading)
						Loading.animator.FadeTo(0, ActionSetting.PlayAndDie(0.15f));
				}
			}
		}
	}
}
