/*
 * Runs an additive scene switch. SwitchScene records the current root and starts loading the next
 * scene, and Update polls each frame. When loading finishes, Update finds the new root, disables
 * touch and lets the translator animate. On completion it restores touch, merges the two loaded
 * scenes and runs queued callbacks once.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using SmartLocalization;
using Alpha;
using Action = System.Action;


public class SceneTranslatorManager : MonoBehaviour
{
	private const string	ROOT_NAME = "SceneRoot";
	static SceneTranslatorManager	_instance = null;
	private SceneTranslator	_translator = null;
	private bool			_animationInProgress = false;
	private bool			_transitionInProgress = false;
	
	private Action	_callback = null;
	
	public static SceneTranslatorManager	Instance
	{
		// Lazily added as a component on the scene controller's object.
		get
		{	if (_instance == null)
				_instance = SceneController.Instance.gameObject.AddComponent<SceneTranslatorManager>();
			return (_instance);
		}
	}
	
	
	public virtual void	SwitchScene(string name, SceneTranslator translator)
	{
		_translator = translator;
		_translator.OldScene = GameObject.Find(ROOT_NAME);
		_translator.SceneLoading = SceneManager.LoadSceneAsync(name, LoadSceneMode.Additive);
		_transitionInProgress = true;
	}
	
	private void	TranslateScenes()
	{	
		SceneController.Instance.TouchEnabled = false;
		// Both scenes use the same root name, so the new root is the match that is not the
		// recorded old one.
		Transform[] transforms = FindObjectsOfType<Transform>();
		for (int i = 0; i < transforms.Length; i++)
			if (transforms[i].name == ROOT_NAME && transforms[i].gameObject != _translator.OldScene)
				_translator.NewScene = transforms[i].gameObject;
		_translator.AnimateTranslation();
	}
	
	
	private void	Update()
	{
		// After completion the translator is cleared, so the next frame resets both flags here.
		if (_translator == null)
		{
			_animationInProgress = false;
			_transitionInProgress = false;
			return;
		}
		
		if (_translator.OperationCompete)
		{
			SceneController.Instance.TouchEnabled = true;
			_translator = null;
			SceneManager.MergeScenes(SceneManager.GetSceneAt(0), SceneManager.GetSceneAt(1));
			if (_callback != null)
			{
				_callback();
				_callback = null;
			}
			
			return;
		}
		
		if (_translator.SceneLoading == null)
			return;
			
		if (_translator.SceneLoading.isDone && !_animationInProgress)
		{
			_animationInProgress = true;
			TranslateScenes();
		}
	}
	
	public bool	TransitionInProgress	{ get { return (_transitionInProgress); } }
	public bool	AnimationInProgress		{ get { return (_animationInProgress); } }
	
	
	public	void	AddCallback(Action callback)	{ _callback += callback; }
}
