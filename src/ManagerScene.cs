/*
 * Runs scene changes as a state machine stepped each frame. LaunchLoading stores the target scene
 * type and id and picks a transition; the machine then plays the transition out, unloads the
 * current scene, loads the next one with activation held back, activates it while shifting current
 * ids to previous, plays the transition in and settles in IN_SCENE. Silent loads skip the
 * transition out and the unload. A scene name is the type's entry in a name table, followed by the
 * id when that id is zero or more. The loading states ask the app controller to pause on entry and
 * to unpause on exit.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ManagerScene : Manager
{
	/// <summary>
	/// Int copies of scene-type enum values, for code that needs compile-time int constants.
	/// </summary>
	public const int SCENE_TAG_UNDEFINED = (int)ManagerScene.E_SCENE_TYPE.INVALID;
	public const int SCENE_TAG_MENU = (int)ManagerScene.E_SCENE_TYPE.MenuMain;
	public const int SCENE_TAG_INTRO = (int)ManagerSceneEduc04.E_SCENE_TYPE_EDUC04.Intro;
	public const int SCENE_TAG_MENU_DISCOVER = (int)ManagerSceneEduc04.E_SCENE_TYPE_EDUC04.Discover;
	public const int SCENE_TAG_MENU_PLAY = (int)ManagerSceneEduc04.E_SCENE_TYPE_EDUC04.Play;
	public const int SCENE_TAG_MENU_DEFI = (int)ManagerSceneEduc04.E_SCENE_TYPE_EDUC04.Defi;
	public const int SCENE_TAG_MENU_REWARD = (int)ManagerSceneEduc04.E_SCENE_TYPE_EDUC04.Reward;
	public const int SCENE_TAG_MENU_LEARN_10_1X = (int)ManagerSceneEduc04.E_SCENE_TYPE_EDUC04.Learn1x;
	public const int SCENE_TAG_MENU_LEARN_10_2X = (int)ManagerSceneEduc04.E_SCENE_TYPE_EDUC04.Learn2x;
	public const int SCENE_TAG_MENU_LEARN_10_3X = (int)ManagerSceneEduc04.E_SCENE_TYPE_EDUC04.Learn3x;
	public const int SCENE_TAG_MENU_LEARN_10_4X = (int)ManagerSceneEduc04.E_SCENE_TYPE_EDUC04.Learn4x;
	public const int SCENE_TAG_MENU_LEARN_10_5X = (int)ManagerSceneEduc04.E_SCENE_TYPE_EDUC04.Learn5x;
	public const int SCENE_TAG_MENU_LEARN_10_6X = (int)ManagerSceneEduc04.E_SCENE_TYPE_EDUC04.Learn6x;
	public const int SCENE_TAG_MENU_LEARN_10_7X = (int)ManagerSceneEduc04.E_SCENE_TYPE_EDUC04.Learn7x;
	public const int SCENE_TAG_MENU_LEARN_10_8X = (int)ManagerSceneEduc04.E_SCENE_TYPE_EDUC04.Learn8x;
	public const int SCENE_TAG_MENU_LEARN_10_9X = (int)ManagerSceneEduc04.E_SCENE_TYPE_EDUC04.Learn9x;
	public const int SCENE_TAG_MENU_LEARN_10_10X = (int)ManagerSceneEduc04.E_SCENE_TYPE_EDUC04.Learn10x;

	public BhvTransitionScene[] m_ArrayTransitionScene;

	public SceneType beginSceneType;

	/// <summary>
	/// Holds the pending unload or load. Null means none, which the update checks treat as
	/// finished. It is cleared when activation ends and on disable.
	/// </summary>
	private AsyncOperation _AsyncOperation;

	private bool m_silentLoading;

	private FSM _Fsm;

	/// <summary>
	/// Start enters at activation rather than loading: with no async operation pending, that state
	/// simply adopts the begin type and id for the scene that is already open.
	/// </summary>
	private int beginState;

	protected string[] _arraySceneTypeName;

	private BhvTransitionScene _curTransitionScene;

	/// <summary>
	/// An empty placeholder is created before unloading so that a scene stays loaded during the
	/// swap; it is removed once the transition in starts.
	/// </summary>
	private Scene _transitionScene;

	public int beginSceneId = -1;

	private int _TransitionType = 1;

	private bool m_autoActivateScene = true;

	public ManagerScene()
	{
		this._Fsm = new FSM();
		this._Fsm.DeclareState((int)ManagerScene.E_STATES.IN_SCENE, new FSMStateCall(this.StateInScene));
		this._Fsm.DeclareState((int)ManagerScene.E_STATES.LOADING_TRANSITION_OUT, new FSMStateCall(this.StateLoadingTransitionOut));
		this._Fsm.DeclareState((int)ManagerScene.E_STATES.UNLOADING, new FSMStateCall(this.StateUnloading));
		this._Fsm.DeclareState((int)ManagerScene.E_STATES.LOADING, new FSMStateCall(this.StateLoading));
		this._Fsm.DeclareState((int)ManagerScene.E_STATES.LOADING_ACTIVATE_SCENE, new FSMStateCall(this.StateLoadingActivateScene));
		this._Fsm.DeclareState((int)ManagerScene.E_STATES.LOADING_TRANSITION_IN, new FSMStateCall(this.StateLoadingTransitionIn));
		this.beginState = (int)ManagerScene.E_STATES.LOADING_ACTIVATE_SCENE;
		this.m_prevSceneType = (int)ManagerScene.E_SCENE_TYPE.INVALID;
		this.m_curSceneType = (int)ManagerScene.E_SCENE_TYPE.INVALID;
		this.m_nextSceneType = (int)ManagerScene.E_SCENE_TYPE.INVALID;
		this.m_nextSceneId = 0;
		this.m_curSceneId = 0;
		this.m_prevSceneId = 0;
		// Replaces the field initializer's 1, so transitions use slot 0 of m_ArrayTransitionScene
		// until SetTransitionType changes it.
		this._TransitionType = 0;
	}

	public int m_prevSceneId
	{
		get;
		protected set;
	}

	public int m_prevSceneType
	{
		get;
		protected set;
	}

	public int m_curSceneId
	{
		get;
		protected set;
	}

	public int m_curSceneType
	{
		get;
		protected set;
	}

	public int m_nextSceneId
	{
		get;
		protected set;
	}

	public int m_nextSceneType
	{
		get;
		protected set;
	}

	/// <summary>
	/// The LOADING state pauses on entry only when auto-activation is on, but it always unpauses on
	/// exit. Turning auto-activation on mid-load adds that pause and lets the update move on to
	/// activation.
	/// </summary>
	public bool AutoActivateScene
	{
		set
		{
			if (this.m_autoActivateScene != value)
			{
				this.m_autoActivateScene = value;
				if (value && this._Fsm.GetState() == (int)ManagerScene.E_STATES.LOADING)
				{
					AppController.appController.DoPause();
				}
			}
		}
	}

	/// <summary>
	/// Order matters here: the name table must exist before any scene name is computed, and the
	/// next type and id must be set before the machine starts at beginState.
	/// </summary>
	private void Start()
	{
		for (int i = 0; i < this.m_ArrayTransitionScene.Length; i++)
		{
			this.m_ArrayTransitionScene[i].gameObject.SetActive(false);
		}
		this._arraySceneTypeName = this.ConstructArraySceneTypeName();
		this.m_nextSceneType = this.beginSceneType.value;
		this.m_nextSceneId = this.beginSceneId;
		this._Fsm.SetRequestedState(this.beginState);
	}

	private void OnDisable()
	{
		this._AsyncOperation = null;
		this._Fsm.SetRequestedState(FSM.stateInvalid);
	}

	private void Update()
	{
		// Unscaled time keeps the machine stepping even when Time.timeScale is zero.
		this._Fsm.Update(Time.unscaledDeltaTime);
	}

	private void FixedUpdate()
	{
		this._Fsm.FixedUpdate();
	}

	/// <summary>
	/// Negative types give an empty string; other types index the name table directly.
	/// </summary>
	public virtual string ComputeSceneNameWithoutIdFromType(int sceneType)
	{
		string result;
		if (sceneType >= 0)
		{
			result = this._arraySceneTypeName[sceneType];
		}
		else
		{
			result = string.Empty;
		}
		return result;
	}

	/// <summary>
	/// Derives the next type from the active scene's name and sets the id to -1. It returns false
	/// and logs a warning when the name contains no entry from the table.
	/// </summary>
	protected virtual bool _CanApplyNextSceneTypeAndIdFromSceneName()
	{
		int sceneType = this.ComputeSceneTypeFromName(SceneManager.GetActiveScene().name);
		bool result;
		if (sceneType != -1)
		{
			this.m_nextSceneType = sceneType;
			this.m_nextSceneId = -1;
			result = true;
		}
		else
		{
			Debug.LogWarning("Scene name not valid : " + SceneManager.GetActiveScene().name);
			result = false;
		}
		return result;
	}

	/// <summary>
	/// Subclasses extend this table. Start stores it, and name lookups in both directions index
	/// into it.
	/// </summary>
	public virtual string[] ConstructArraySceneTypeName()
	{
		string[] array = null;
		array = Service.Enum_AddArrayEnumValue(array, Enum.GetNames(typeof(ManagerScene.E_SCENE_TYPE)));
		return array;
	}

	/// <summary>
	/// For example, a type named "Catalog" with id 2 gives "Catalog2", while id -1 gives plain
	/// "Catalog".
	/// </summary>
	protected virtual string ComputeSceneNameFromTypeAndId(int sceneType, int sceneId)
	{
		string sceneName = this.ComputeSceneNameWithoutIdFromType(sceneType);
		if (sceneId >= 0)
		{
			sceneName += sceneId.ToString();
		}
		return sceneName;
	}

	public int ComputeSceneTypeFromName(string sceneName)
	{
		return this.ComputeSceneTypeFromName(sceneName, this._arraySceneTypeName);
	}

	/// <summary>
	/// Picks the longest table name contained in sceneName, so a name that matches both "Menu" and
	/// "MenuMain" resolves to "MenuMain". Equal lengths keep the lower index, and no match returns
	/// -1.
	/// </summary>
	public virtual int ComputeSceneTypeFromName(string sceneName, string[] arraySceneTypeName)
	{
		int longestNameLength = 0;
		int result = -1;
		for (int i = 0; i < arraySceneTypeName.Length; i++)
		{
			if (sceneName.Contains(arraySceneTypeName[i]))
			{
				if (arraySceneTypeName[i].Length > longestNameLength)
				{
					result = i;
					longestNameLength = arraySceneTypeName[i].Length;
				}
			}
		}
		return result;
	}

	protected virtual int ComputeSceneIdFromName(string sceneName)
	{
		return -1;
	}

	/// <summary>
	/// Moves current into previous and next into current, then resets next to id -1 and type
	/// INVALID.
	/// </summary>
	protected virtual void ApplyNextSceneId()
	{
		this.m_prevSceneType = this.m_curSceneType;
		this.m_prevSceneId = this.m_curSceneId;
		this.m_curSceneType = this.m_nextSceneType;
		this.m_curSceneId = this.m_nextSceneId;
		this.m_nextSceneId = -1;
		this.m_nextSceneType = (int)ManagerScene.E_SCENE_TYPE.INVALID;
	}

	/// <summary>
	/// An async load held by allowSceneActivation = false stops at progress 0.9, so reaching that
	/// value means the scene is ready; having no pending operation also counts as ready.
	/// </summary>
	public bool IsSceneReadyToAtcivate()
	{
		return this._AsyncOperation == null || this._AsyncOperation.progress >= 0.9f;
	}

	public bool IsLoading()
	{
		// Every state from transition out to transition in blocks new requests.
		return this._Fsm.GetState() > (int)ManagerScene.E_STATES.IN_SCENE;
	}

	public void SetTransitionType(int transitionType)
	{
		if (this.IsLoading())
		{
			Debug.Log("Cannot change transition type during a loading");
		}
		else
		{
			this._TransitionType = transitionType;
		}
	}

	/// <summary>
	/// The request is ignored while a load is running. The transition object is chosen here, so a
	/// later SetTransitionType affects only the next load. Silent loads skip the transition out and
	/// the unload, and rely on LoadSceneAsync's default single mode to replace the scene.
	/// </summary>
	public void LaunchLoading(int sceneId, int sceneType, bool silentLoading, bool autoActivateScene)
	{
		if (this.IsLoading())
		{
			Debug.Log("Try to load a scene during another loading");
		}
		else
		{
			this.m_nextSceneId = sceneId;
			this.m_nextSceneType = sceneType;
			this.m_silentLoading = silentLoading;
			this.m_autoActivateScene = autoActivateScene;
			this._curTransitionScene = this._ComputeTransitionScene(this._TransitionType);
			if (this.m_silentLoading)
			{
				this._Fsm.SetRequestedState((int)ManagerScene.E_STATES.LOADING);
			}
			else
			{
				this._Fsm.SetRequestedState((int)ManagerScene.E_STATES.LOADING_TRANSITION_OUT);
			}
		}
	}

	/// <summary>
	/// An out-of-range type yields null, and the transition states treat a null transition as
	/// already finished.
	/// </summary>
	public BhvTransitionScene _ComputeTransitionScene(int typeTransition)
	{
		return (typeTransition < 0 || typeTransition >= this.m_ArrayTransitionScene.Length) ? null : this.m_ArrayTransitionScene[typeTransition];
	}

	protected virtual void StateInScene(E_FSM_EVENT stateEvent)
	{
		if (stateEvent != E_FSM_EVENT.FSM_ENTER)
		{
			if (stateEvent != E_FSM_EVENT.FSM_UPDATE)
			{
				if (stateEvent == E_FSM_EVENT.FSM_EXIT)
				{
				}
			}
		}
	}

	/// <summary>
	/// Shows the transition and waits for CanLoad before unloading; the pause taken on entry is
	/// released on exit.
	/// </summary>
	protected virtual void StateLoadingTransitionOut(E_FSM_EVENT stateEvent)
	{
		switch (stateEvent)
		{
		case E_FSM_EVENT.FSM_ENTER:
			if (this._curTransitionScene != null)
			{
				this._curTransitionScene.gameObject.SetActive(true);
				this._curTransitionScene.TransitionOutScene();
			}
			AppController.appController.DoPause();
			break;
		case E_FSM_EVENT.FSM_UPDATE:
			if (this._curTransitionScene == null || this._curTransitionScene.CanLoad())
			{
				this._Fsm.SetRequestedState((int)ManagerScene.E_STATES.UNLOADING);
			}
			break;
		case E_FSM_EVENT.FSM_EXIT:
			AppController.appController.UnPause();
			break;
		}
	}

	/// <summary>
	/// Unloads the scene named by the current type and id, then moves to LOADING once the unload
	/// completes.
	/// </summary>
	protected virtual void StateUnloading(E_FSM_EVENT stateEvent)
	{
		switch (stateEvent)
		{
		case E_FSM_EVENT.FSM_ENTER:
			this._transitionScene = SceneManager.CreateScene("transitionScene");
			this._AsyncOperation = SceneManager.UnloadSceneAsync(this.ComputeSceneNameFromTypeAndId(this.m_curSceneType, this.m_curSceneId));
			AppController.appController.DoPause();
			break;
		case E_FSM_EVENT.FSM_UPDATE:
			if (this._AsyncOperation == null || this._AsyncOperation.isDone)
			{
				this._Fsm.SetRequestedState((int)ManagerScene.E_STATES.LOADING);
			}
			break;
		case E_FSM_EVENT.FSM_EXIT:
			AppController.appController.UnPause();
			break;
		}
	}

	/// <summary>
	/// If the target scene can't be loaded by name, it falls back to MenuMain with no id.
	/// Activation is held back so the ids shift and data is saved before the new scene goes live.
	/// With auto-activation off, the machine waits in this state. Its exit reports the unload to
	/// the app controller.
	/// </summary>
	protected virtual void StateLoading(E_FSM_EVENT stateEvent)
	{
		switch (stateEvent)
		{
		case E_FSM_EVENT.FSM_ENTER:
		{
			string sceneName = this.ComputeSceneNameFromTypeAndId(this.m_nextSceneType, this.m_nextSceneId);
			if (!Application.CanStreamedLevelBeLoaded(sceneName))
			{
				this.m_nextSceneType = (int)ManagerScene.E_SCENE_TYPE.MenuMain;
				this.m_nextSceneId = -1;
			}
			this._AsyncOperation = SceneManager.LoadSceneAsync(this.ComputeSceneNameFromTypeAndId(this.m_nextSceneType, this.m_nextSceneId));
			this._AsyncOperation.allowSceneActivation = false;
			if (this.m_autoActivateScene)
			{
				AppController.appController.DoPause();
			}
			break;
		}
		case E_FSM_EVENT.FSM_UPDATE:
			if (this._AsyncOperation.progress == 0.9f && this.m_autoActivateScene)
			{
				this._Fsm.SetRequestedState((int)ManagerScene.E_STATES.LOADING_ACTIVATE_SCENE);
			}
			break;
		case E_FSM_EVENT.FSM_EXIT:
			AppController.appController.SceneUnloaded();
			AppController.appController.UnPause();
			break;
		}
	}

	/// <summary>
	/// This is also the start state. It applies the next ids and saves before allowing activation,
	/// then waits for the operation to finish.
	/// </summary>
	protected virtual void StateLoadingActivateScene(E_FSM_EVENT stateEvent)
	{
		switch (stateEvent)
		{
		case E_FSM_EVENT.FSM_ENTER:
			this.ApplyNextSceneId();
			AppController.appController.SaveAllData();
			if (this._AsyncOperation != null)
			{
				this._AsyncOperation.allowSceneActivation = true;
			}
			AppController.appController.DoPause();
			break;
		case E_FSM_EVENT.FSM_UPDATE:
			if (this._AsyncOperation == null || this._AsyncOperation.isDone)
			{
				this._Fsm.SetRequestedState((int)ManagerScene.E_STATES.LOADING_TRANSITION_IN);
			}
			break;
		case E_FSM_EVENT.FSM_EXIT:
			this._AsyncOperation = null;
			AppController.appController.UnPause();
			break;
		}
	}

	/// <summary>
	/// Removes the placeholder scene, starts the transition in and reports the load. IN_SCENE
	/// follows once the transition reports IsInScene, and the exit hides the transition and drops
	/// it.
	/// </summary>
	protected virtual void StateLoadingTransitionIn(E_FSM_EVENT stateEvent)
	{
		switch (stateEvent)
		{
		case E_FSM_EVENT.FSM_ENTER:
			if (this._transitionScene.IsValid())
			{
				SceneManager.UnloadSceneAsync(this._transitionScene);
			}
			// AudioFadeUp is looked up by name on the app controller.
			AppController.appController.Invoke("AudioFadeUp", 0.1f);
			if (this._curTransitionScene != null)
			{
				this._curTransitionScene.gameObject.SetActive(true);
				this._curTransitionScene.TransitionInScene();
			}
			AppController.appController.SceneLoaded();
			AppController.appController.DoPause();
			break;
		case E_FSM_EVENT.FSM_UPDATE:
			if (this._curTransitionScene == null || this._curTransitionScene.IsInScene())
			{
				this._Fsm.SetRequestedState((int)ManagerScene.E_STATES.IN_SCENE);
			}
			break;
		case E_FSM_EVENT.FSM_EXIT:
			AppController.appController.UnPause();
			if (this._curTransitionScene != null)
			{
				this._curTransitionScene.gameObject.SetActive(false);
				this._curTransitionScene = null;
			}
			break;
		}
	}

	public enum E_SCENE_TYPE
	{
		INVALID,
		MenuMain,
		SplashScreen,
		MenuIAP,
		CoinParents,
		Catalog,
		_NB_SCENE_TYPE_
	}

	public enum E_TRANSITION_TYPE
	{
		FADE_TO_BLACK_ANIM,
		FADE_TO_BLACK,
		FADE_TO_SLIM_CRICKET,
		_NB_TRANSITION_TYPE
	}

	/// <summary>
	/// Order matters here: IsLoading treats every value above IN_SCENE as loading.
	/// </summary>
	private enum E_STATES
	{
		IN_SCENE,
		LOADING_TRANSITION_OUT,
		UNLOADING,
		LOADING,
		LOADING_ACTIVATE_SCENE,
		LOADING_TRANSITION_IN
	}
}
