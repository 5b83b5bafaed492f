/*
 * Base class for modal dialogs that DialogsPool shows one at a time. Awake subscribes Close to
 * OnCloseHandler, so InvokeClosing and the back button both send a DialogResult into Close, which
 * blocks touch, asks the shared shade to hide and runs AnimateOut with Destroy. The post steps
 * after AnimateIn and AnimateOut re-enable touch, fire OnOpened or OnClosed, release the
 * back-button registration and ask the pool for the next dialog. An override of either animation
 * that never reaches the base method leaves touch disabled and the pool stalled.
 */
using System;
using Alpha;
using UnityEngine;
using Action = System.Action;

public class Dialog : KGUI, IBackCatcher
{
    public const int LAYER = 8;
    public const int ORDER = 1;
    public const int TOP_BOTTOM_MARGIN = 20;
    public const int LEFT_RIGHT_MARGIN = 16;

    public enum CloseBehavior
    {
        Destroy,
        Hide
    }

    /// <summary>
    /// isOpening starts true, so the back button does nothing until PostAnimateIn clears it.
    /// isClosing is set by Close and never reset, so back presses during the close are ignored.
    /// </summary>
    protected bool isOpening = true, isClosing;

    public DialogHandler OnCloseHandler;
    public DialogResult DefaultCloseAnswer = DialogResult.Cancel;
    public Action OnClosed, OnOpened;
    protected AudioClip openSfx, closeSfx;

    protected virtual void Awake()
    {
        // A subclass that skips base.Awake leaves OnCloseHandler null, and InvokeClosing then
        // throws.
        OnCloseHandler += Close;
    }

    #region Open/close animations

    protected virtual void Close(DialogResult result)
    {
        isClosing = true;
        SceneController.Instance.TouchEnabled = false;
        // DialogsPoolEffects.Hide returns early while other dialogs still wait, so the shade only
        // fades after the last one.
        DialogsPoolEffects.Hide();
        AnimateOut(CloseBehavior.Destroy);
    }

    /// <summary>
    /// Вариант анимации по-умолчанию. Можно заменить своей.
    /// </summary>
    public virtual void AnimateIn()
    {
        PostAnimateIn();
    }

    /// <summary>
    /// Здесь происходит необходимая обработка после открытия
    /// </summary>
    void PostAnimateIn()
    {
        if (OnOpened != null)
        {
            OnOpened();
            // Cleared after one call, so a dialog that is hidden and later re-shown does not fire
            // it again.
            OnOpened = null;
        }

        isOpening = false;
        SceneController.Instance.TouchEnabled = true;
    }

    /// <summary>
    /// Вариант анимации по-умолчанию. Можно заменить своей.
    /// </summary>
	public virtual void AnimateOut(CloseBehavior afterClose = CloseBehavior.Destroy)
    {
        PostAnimateOut(afterClose);
    }

    void PostAnimateOut(CloseBehavior afterClose = CloseBehavior.Destroy)
    {
        switch (afterClose)
        {
            case CloseBehavior.Hide:
                // Hide keeps the object alive for ShowDialogImmediate, which has already pushed it
                // back onto the priority stack.
                Visible = false;
                SceneController.Instance.DialogsPool.ShowNext();
                break;
            case CloseBehavior.Destroy:
                BackButtonHelper.Instance.Free(this);
                if (OnClosed != null)
                    OnClosed();

                SceneController.Instance.DialogsPool.ShowNext();

                // Freeing, notifying and ShowNext all run before Destroy, which Unity carries out
                // at the end of the frame.
                Destroy(gameObject);
                break;
        }
    }

    #endregion

    public void InvokeClosing(DialogResult res)
    {
        OnCloseHandler(res);
    }

    public virtual Action OnBackButtonPressed
    {
        get
        {
            // Returns null while opening or closing. Otherwise it returns a closure that closes
            // with DefaultCloseAnswer, which is Cancel unless it was changed.
            return isClosing || isOpening ? null : (() => OnCloseHandler(DefaultCloseAnswer));
        }
    }
}
