/*
 * Base class for popups: subclasses supply ShowPopup and OnBackActionCalled, and enabling a popup
 * plays its clip through NGUI. OnFinish may destroy the object, tells NotificationsManager, then
 * fires onFinishedPopup once.
 */
using System;
using UnityEngine;

public abstract class AbstractValbezoPopup : MonoBehaviour
{
    public bool bDestroyOnFinish = false;

    public AudioClip clip;

    public object[] args;
	
	[HideInInspector]
	public AbstractValbezoPopup linkedPrefab;
	
	public Vector3 startPos;
	
    public abstract void ShowPopup(object[] args);
    public abstract void OnBackActionCalled();

    public event Action onFinishedPopup;

    void OnEnable()
    {
        if(clip != null)
        {
            NGUITools.PlaySound(clip);
        }   
    }

    public void OnFinish()
    {
        if (bDestroyOnFinish)
        {
            Destroy(this.gameObject);
        }

        NotificationsManager.OnPopupFinished();

        if (onFinishedPopup != null)
        {
            onFinishedPopup();
            onFinishedPopup = null; // Clear the event after use 
        }
    }

    /// <summary>
    /// Per-frame subclass work goes in UpdateSpecific, which runs every frame after Escape has been
    /// routed to OnBackActionCalled.
    /// </summary>
    protected void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            OnBackActionCalled();
        UpdateSpecific();
    }

    public virtual void UpdateSpecific()
    {
    }
}
