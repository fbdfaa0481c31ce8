/*
 * Switches between NGUI panels with slide, fade or instant transitions, and routes the Escape key
 * to back navigation or a quit prompt. LaunchSwitchInternal notifies both panels, sets a static
 * busy flag, and then either builds position tweens in ComputeMovement or finishes at once. The
 * tween that ends the switch calls FinishTransition by name; it records the current screen,
 * removes the tweens, deactivates the source and clears the flag. The busy flag, current screen
 * and history are static and are reached through the single active instance that Instance finds.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class NavigationManager : MonoBehaviour
{
    public AbstractValbezoPopup popupConfirm;
	public GameObject refAnchorForPopup;
	
    private int _iCamHeight;
    private float _factor;
    private UIPanel _Destination;
    private UIPanel _Source;
    private ETransitionType _TransitionType;
    private UITweener _DestTween;
    private UITweener _SrcTween;
    /// <summary>
    /// Set while the exit confirmation is up and cleared only by NotExitGame; while it is set,
    /// Escape does nothing unless a back handler is installed.
    /// </summary>
    private bool _inQuitPopup;

    /// <summary>
    /// Set when a slide starts, so Update sends onSwitchMiddle to the destination on the next frame
    /// rather than during the launch call.
    /// </summary>
    private bool _bInformMiddleTransition;
    private static UIPanel _currentScreen;
	private static Stack<UIPanel> _NavigationHistoric;

    private static bool _bTransitionStarted = false;
    public static bool IsSwitching{get{return _bTransitionStarted;}}
    public static UIPanel CurrentScreen{get{return _currentScreen;}}
    /// <summary>
    /// Each constructed instance replaces the shared history stack with a new empty one.
    /// </summary>
    private NavigationManager()
    {
        _NavigationHistoric = new Stack<UIPanel>();
    }

	/// <summary>
	/// Searches the scene on every access and returns null, with a log, unless exactly one
	/// NavigationManager exists and it is active in the hierarchy.
	/// </summary>
	public static NavigationManager Instance
    {
        get
        {
            NavigationManager[] managers = (NavigationManager[])FindObjectsOfType(typeof(NavigationManager));

            if (managers.Length == 1&&managers[0].gameObject.activeInHierarchy)
            {
                return managers[0];
            }

            ValbezoDebug.LogError("[HUD] Navigation Manager must be unique and activated!");
            return null;
        }
    }

    public static void LaunchSwitchStatic(UIPanel Src, UIPanel Dest, ETransitionType type)
    {
        Instance.LaunchSwitchInternal(Src,Dest,type);
    }
	
	/// <summary>
	/// Routes through Instance, so the switch runs on the scene's single active manager rather than
	/// on this object.
	/// </summary>
	public void LaunchSwitch(UIPanel Src, UIPanel Dest, ETransitionType type)
	{
		Instance.LaunchSwitchInternal(Src,Dest,type);
	}
	
    private void LaunchSwitchInternal(UIPanel Src, UIPanel Dest, ETransitionType type)
    {
	    // Only one switch runs at a time; a request made while _bTransitionStarted is set is
	    // logged and dropped, not queued.
	    if (_bTransitionStarted)
	    {
	      ValbezoDebug.LogError("[NavigationManager] Already switching between "+(_Source == null ? "null":_Source.name)+" and "+(_Destination == null ? "null" : _Destination.name)+"! When attempting to switch between "+(Src == null ? "null" : Src.name)+" and "+(Dest == null ? "null" : Dest.name));
	        return;
	    }
	    _Source = Src;
	    _Destination = Dest;
	    if(_Source)
	    _Source.SendMessage("onSwitchStartExit", null, SendMessageOptions.DontRequireReceiver);

	    if(_Destination)
	    _Destination.SendMessage("onSwitchStart", null, SendMessageOptions.DontRequireReceiver);

	    _TransitionType = type;
	    _bTransitionStarted = true;

	    if (Src != null && !_Source.gameObject.activeInHierarchy)
	    {
	       ValbezoDebug.LogError("[HUD] source panel is already disabled ! ");
	    }

	    // The destination is placed back at the origin; slide tweens then move it from an
	    // offscreen start to this point.
	    if(_Destination)
	    _Destination.cachedTransform.localPosition = new Vector3(0,0,0);

	    switch (_TransitionType)
	    {
	        case ETransitionType.FromTop:
	        case ETransitionType.FromBottom:
	        case ETransitionType.FromRight:
	        case ETransitionType.FromLeft:
	            // define tweener conf 
	            ComputeMovement();
	            // switch activation
	            if(_Destination)
				{
	            	SetActiveState(_Destination.transform, true);
					_bInformMiddleTransition = true;
				}
	            break;
	        case ETransitionType.None:
	            if (_Destination != null)
	            {
	                SetActiveState(_Destination.transform, true);
	                _Destination.SendMessage("onSwitchMiddle", null, SendMessageOptions.DontRequireReceiver);
	            }
	            // With no animation, onSwitchMiddle is sent immediately and FinishTransition runs
	            // synchronously, so the busy flag is already clear when the launch returns.
	            FinishTransition(null);
	            break;
	        default:
	            break;
	    }
	}

    /// <summary>
    /// Seeds the history with the first panel only while it is empty; later calls are ignored.
    /// </summary>
    public static void SetInitialScreen(UIPanel Panel)
    {
        if (_NavigationHistoric.Count == 0)
            _NavigationHistoric.Push(Panel);
    }

    void ComputeMovement()
    {
        UIRoot root = (UIRoot)FindObjectOfType(typeof(UIRoot));

        if (!root)
        {
            ValbezoDebug.LogError("[HUD] no root defined !");
        }

        // Offsets are one screen in UI units: the height comes from UIRoot.activeHeight, and the
        // width is that height times the first camera's aspect. For example, 720 at 16/9 gives
        // 1280, so FromLeft starts the destination at x = -1280 and sends the source to x = 1280.
        _iCamHeight = root.activeHeight;
        Vector3 destStart = new Vector3(0, 0, 0);
        Vector3 destEnd = new Vector3(0, 0, 0);
        Vector3 srcStart = new Vector3(0, 0, 0);
        Vector3 srcEnd = new Vector3(0, 0, 0);

        float fCameraRatio = Camera.allCameras[0].aspect;
        
        switch (_TransitionType)
        {
            case ETransitionType.FromBottom:
                {
                    destStart.Set(0, -_iCamHeight, 0);
                    srcEnd.Set(0, _iCamHeight, 0);
                    break;
                }
            case ETransitionType.FromTop:
                {
                    destStart.Set(0, _iCamHeight, 0);
                    srcEnd.Set(0, -_iCamHeight, 0);
                    break;
                }
            case ETransitionType.FromLeft:
                {
                    destStart.Set(-_iCamHeight * fCameraRatio, 0, 0);
                    srcEnd.Set(_iCamHeight * fCameraRatio, 0, 0);
                    break;
                }
            case ETransitionType.FromRight:
                {
                    destStart.Set(_iCamHeight * fCameraRatio,0, 0);
                    srcEnd.Set(-_iCamHeight * fCameraRatio, 0, 0);
                    break;
                }
        }
		
        float duration = 0.5f;
        UITweener.Method m = UITweener.Method.EaseOut;

        if (_Destination)
        {
            _Destination.transform.localPosition.Set(0, -_iCamHeight, 0);
            _DestTween = _Destination.gameObject.AddComponent<TweenPosition>();
            _DestTween.duration = duration;
            ((TweenPosition)_DestTween).from = destStart;
            ((TweenPosition)_DestTween).to = destEnd;
            _DestTween.eventReceiver = gameObject;
            // FinishTransition is called by name on this object when the destination tween ends;
            // both tweens last 0.5 seconds.
            _DestTween.callWhenFinished = "FinishTransition";

            _DestTween.Play(true);
            _DestTween.method = m;
        }

        if (_Source)
        {
            _SrcTween = _Source.gameObject.AddComponent<TweenPosition>();
            _SrcTween.duration = duration;
            ((TweenPosition)_SrcTween).from = srcStart;
            ((TweenPosition)_SrcTween).to = srcEnd;
            _SrcTween.Play(true);
            _SrcTween.method = m;

			//On vérifie si un panel est défini pour récuperer le bon callWhenFinished
			if(_Destination == null)
			{
            	// The source tween carries the finish callback only when there is no destination,
            	// so FinishTransition runs once per switch.
            	_SrcTween.eventReceiver = gameObject;
            	_SrcTween.callWhenFinished = "FinishTransition";
			}
        }
    }


    /// <summary>
    /// This is a two-phase crossfade: the source fades from alpha 1 to 0, then SecondFadePhase
    /// fades the destination in. With no source, the first phase is skipped.
    /// </summary>
    void ComputeFade()
    {
        float duration = 0.5f;
        UITweener.Method m = UITweener.Method.Linear;
        if (_Source)
        {
            _SrcTween = _Source.gameObject.AddComponent<TweenAlpha>();
            _SrcTween.duration = duration;
            _SrcTween.method = m;
            ((TweenAlpha)_SrcTween).from = 1;
            ((TweenAlpha)_SrcTween).to = 0;
            _SrcTween.eventReceiver = gameObject;
            _SrcTween.callWhenFinished = "SecondFadePhase";

            _SrcTween.Play(true);
        }
        else
        {
            SecondFadePhase(null);
        }
    }

    private void SecondFadePhase(object val)
    {
        // The faded source is moved 10000 units up rather than deactivated; FinishTransition
        // deactivates it afterwards.
        if (_Source)
            _Source.cachedTransform.localPosition = new Vector3(0, 10000, 0);

        if (_Destination)
        {
            SetActiveState(_Destination.transform, true);
            float duration = 0.5f;
            UITweener.Method m = UITweener.Method.Linear;
            _DestTween = _Destination.gameObject.AddComponent<TweenAlpha>();
            _DestTween.duration = duration;
            _DestTween.eventReceiver = gameObject;
            _DestTween.callWhenFinished = "FinishTransition";

            _DestTween.method = m;
            ((TweenAlpha)_DestTween).from = 0;
            ((TweenAlpha)_DestTween).to = 1;

            _DestTween.Play(true);
        }
        else
        {
            FinishTransition(null);
        }
    }

    //Call SetActive on gameObject and all of its children
    public static void SetActiveState(Transform t, bool state)
    {
        // Every descendant is set explicitly, not just the root, so children that were deactivated
        // one by one are also switched back on with their panel.
        t.gameObject.SetActive(state);

        for (int i = 0; i < t.childCount; i++)
        {
            Transform trans = t.GetChild(i);
            trans.gameObject.SetActive(state);
            SetActiveState(trans, state);
        }
    }

    /// <summary>
    /// The parameter lets this method be named as a tween's callWhenFinished target and also be
    /// called directly with null. The tween components are destroyed so the next switch adds fresh
    /// ones.
    /// </summary>
    private void FinishTransition(object val)
    {
        _currentScreen = _Destination;

        GameObject.Destroy(_DestTween);
        GameObject.Destroy(_SrcTween);


        if (_Source)
        {
            _Source.SendMessage("onSwitchFinishExit", null, SendMessageOptions.DontRequireReceiver);
            SetActiveState(_Source.transform, false);
        }

        // The flag is cleared before onSwitchFinished is sent, so a handler of that message can
        // start another switch without being rejected.
        _bTransitionStarted = false;

        if (_Destination)
        {
            _Destination.SendMessage("onSwitchFinished", null, SendMessageOptions.DontRequireReceiver);
        }
    }


    //////////////////////////////////////////////////////////
    //// Back navigation handling for specific cases
    //////////////////////////////////////////////////////////

    Action _backNavigationAndroidHandler;


    /// <summary>
    /// When set, this handler takes every Escape press, and the default back and quit logic is
    /// skipped.
    /// </summary>
    public Action BackNavigationAndroidHandler { get { return _backNavigationAndroidHandler; } set { _backNavigationAndroidHandler = value; } }

    private enum EFadePhase
    {
        None,
        FadeOut,
        FadeIn
    }
	
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            OnExitGame();

        if (_bInformMiddleTransition)
        {
            _bInformMiddleTransition = false;
            if (_Destination)
            {
                _Destination.SendMessage("onSwitchMiddle", null, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>
    /// If no handler is installed and no quit popup, notification popup or switch is active, Escape
    /// tries three steps in order. It clicks the first exit UINavigation with an enabled collider,
    /// otherwise the first BackNavigationButton with an enabled collider, and otherwise opens the
    /// quit confirmation.
    /// </summary>
    public void OnExitGame()
    {
        if (_backNavigationAndroidHandler != null)
        {
            ValbezoDebug.Log("[NavigationManager] BackNavigationAndroidHandler not null - passing it the event");

            _backNavigationAndroidHandler();
        }
        else if(!_inQuitPopup && !NotificationsManager.DisplayingPopup && !_bTransitionStarted)
        {
            UINavigation[] navigationElements = (UINavigation[])FindObjectsOfType(typeof(UINavigation));

            foreach (UINavigation navig in navigationElements)
            {
                if (navig._isExitButton && navig.GetComponent<Collider>().enabled)
                {
                    navig.SendMessage("OnClick");
                    return;
                }
            }

            BackNavigationButton[] backNavigationElements = (BackNavigationButton[])FindObjectsOfType(typeof (BackNavigationButton));
            foreach (BackNavigationButton backNav in backNavigationElements)
            {
                if (backNav.GetComponent<Collider>().enabled)
                {
					backNav.SendMessage("OnClick");
                    return;
                }
            }
			
			if(!NotificationsManager.DisplayingPopup)
			{
	            _inQuitPopup = true;
	            // The parameters are two text keys, this GameObject's name and the name of
	            // NotExitGame, the method that clears _inQuitPopup.
	            object[] popupParameters = { "ExitGameConfirmPopup_Title", "ExitGameConfirmPopup_Desc", name, "NotExitGame" };
	            NotificationsManager.AskForPopup(popupConfirm,refAnchorForPopup.transform,popupParameters);
			}
        }
    }
	
	private void NotExitGame()
	{
		_inQuitPopup = false;
	}
}
