/*
 * Coordinates modal dialogs under a dedicated camera that persists across scenes. ShowDialog
 * queues dialogs first-in first-out. ShowDialogImmediate hides the current dialog and pushes it,
 * then the new one, onto a stack, and ShowNext always takes from that stack before the queue.
 * ShowNext is reached from Dialog's post-animation step and from the scene-transition wait
 * coroutine; it switches the camera, touch input and the shade. DialogsPoolEffects is a static
 * helper that drives a grayscale effect, a radial shade and a sound low-pass. Its Show and Hide
 * decide on Count, which counts only waiting dialogs and not the one on screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Alpha;
using TouchScript.Layers;

/// <summary>
///  Класс для координации разнотипных и разноприоритетных диалоговых окон.
/// </summary>
public class DialogsPool
{
    private Queue<Dialog> _basePool = new Queue<Dialog>();
    private Stack<Dialog> _priorityPool = new Stack<Dialog>();

    /// <summary>
    /// Root for every dialog and for the fade shade.
    /// </summary>
    public GameObject Camera;
    /// <summary>
    /// Показывает, есть ли необработанные диалоговые окна. Два пула объединяются.
    /// </summary>
    public int Count
    {
        // The current dialog is not included, so this is 0 while the last dialog is on screen.
        get
        {
            return _basePool.Count + _priorityPool.Count;
        }
    }

    private Dialog _current;
    private CameraLayer2D _cameraLayer;

    public Transform Root
    {
        get
        {
            return Camera.transform;
        }
    }

    public DialogsPool()
    {
        // Loaded from Resources, kept across scene loads, and inactive until a dialog is shown.
        Camera = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/modalCamera"));
        Camera.transform.position = Help.ScreenCenter;
        Camera.SetActive(false);
        GameObject.DontDestroyOnLoad(Camera.gameObject);

        BoxCollider2D box = Camera.AddComponent<BoxCollider2D>();
        box.size = Help.TargetScreenSize;

        _cameraLayer = Camera.GetComponent<CameraLayer2D>();
        // The modal camera's touch layer is inserted at index 0 of TouchScript's layers.
        TouchScript.TouchManager.Instance.AddLayer(_cameraLayer, 0);
    }

    public bool IsBackAction
    {
        get
        {
            // True while an interrupted or immediate dialog is waiting on the stack.
            return _priorityPool.Count > 0;
        }
    }

    public int Length
    {
        get
        {
            return _basePool.Count;
        }
    }

    /// <summary>
    /// Добавить диалоговое окно в пул.
    /// </summary>
    /// <param name="dialog">Диалоговое окно для добавления.</param>
    public void ShowDialog(Dialog dialog)
    {
        _basePool.Enqueue(dialog);

        // Hidden and parented under the camera until its turn comes.
        dialog.Visible = false;
        dialog.transform.parent = Camera.transform;

        // Shown at once only when nothing is on screen and no scene transition is running;
        // otherwise it waits in the queue.
        if (_current == null && !IsNeedToWait())
            ShowNext();
    }

    /// <summary>
    /// Показать диалоговое окно через приоритетный пул, что приведёт к немедленному закрытию текущего диалогоаого окна.
    /// </summary>
    public void ShowDialogImmediate(Dialog dialog)
    {
        if (_current == null)
        {
            ShowDialog(dialog);
            return;
        }

        // The interrupted dialog goes under the new one, so the stack pops the newer dialog before
        // it. ShowNext is not called here; it is reached through the hidden dialog's Hide path.
        _priorityPool.Push(_current);
        _current.AnimateOut(Dialog.CloseBehavior.Hide);
        _current = null;

        _priorityPool.Push(dialog);

        dialog.Visible = false;
        dialog.transform.parent = Root;
    }

    /// <summary>
    /// Открыть следующий диалог, если таковой есть.
    /// </summary>
    public void ShowNext()
    {
        if (_basePool.Count == 0 && _priorityPool.Count == 0)
        {
            // With nothing left, this clears the current dialog, restores touch and turns the
            // modal camera off.
            _current = null;
            SceneController.Instance.TouchEnabled = true;
            Camera.SetActive(false);
            return;
        }
        else
        {
            // Called before the dequeue below, while Count is still nonzero, so the shade is not
            // skipped for the last dialog.
            DialogsPoolEffects.Show();
            SceneController.Instance.TouchEnabled = false;
            Camera.SetActive(true);

            int index = TouchScript.TouchManager.Instance.Layers.IndexOf(_cameraLayer);

            // Moves the modal layer back to the front if other layers were inserted ahead of it.
            if (index > 0)
                TouchScript.TouchManager.Instance.ChangeLayerIndex(index, 0);
        }

        if (_priorityPool.Count > 0)
        {
            _current = _priorityPool.Pop();
            _current.AnimateIn();
        }
        else
        {
            _current = _basePool.Dequeue();
            _current.AnimateIn();
        }

        // Registered for the back button; Dialog frees it when destroyed.
        BackButtonHelper.Instance.Add(_current);

        // z -1 puts the dialog in front of the fade, which sits at z 10.
        _current.transform.localPosition = new Vector3(0, 0, -1);
        _current.Visible = true;
    }

    /// <summary>
    /// Перчатки для того, чтобы тюториалам дать подготовиться к показу месседжа
    /// </summary>
    private Coroutine _waitForLoadingComplete;

    /// <summary>
    /// Starts one wait coroutine per transition. While it is set this returns true, so ShowDialog
    /// only queues, and the coroutine calls ShowNext once the transition ends.
    /// </summary>
    private bool IsNeedToWait()
    {
        if (SceneTranslatorManager.Instance.TransitionInProgress && _waitForLoadingComplete == null)
            _waitForLoadingComplete = SceneTranslatorManager.Instance.StartCoroutine(WaitForLoadingComplete());

        return _waitForLoadingComplete != null;
    }

    IEnumerator WaitForLoadingComplete()
    {
        while (SceneTranslatorManager.Instance.TransitionInProgress)
            yield return null;

        // Cleared before ShowNext so that later ShowDialog calls are no longer held back.
        _waitForLoadingComplete = null;
        ShowNext();
    }
}    

public static class DialogsPoolEffects
{
    const float SHOW_DURATION = 0.3f;
    const float HIDE_DURATION = 0.3f;
    const float OPACITY = 0.55f;
    static RadialGradient _fade;
    private static Coroutine Transition = null;

    public static void Show()
    {
        // An existing fade means the effects are already shown; with nothing waiting there is
        // nothing to show them for.
        if (_fade != null || SceneController.Instance.DialogsPool.Count == 0)
            return;
        
        SoundManager.Instance.Lowpass(true);

        GameObject camera = SceneController.Instance.DialogsPool.Camera;

        if (!Player.RealPlayer.SimpleGraphic)
        {
            if (Transition != null)
            {
                // Stops any running fade-out so the two coroutines do not fight over saturation.
                SceneController.Instance.StopCoroutine(Transition);
            }

            Transition = SceneController.Instance.StartCoroutine(AnimateIn());
        }

        ShowShade();

        TouchScript.TouchManager.Instance.AddLayer(camera.GetComponent<CameraLayer2D>(), 0);
    }

    private static IEnumerator AnimateIn()
    {
        float f;

        do
        {
            SceneController.Instance.GrayscaleEffect.enabled = true;
            // Resumes from the current saturation at a rate of 1.4 per second. Starting from full
            // color, gray is reached after about 0.71 s.
            f = 1f - SceneController.Instance.GrayscaleEffect.saturation;
            f += Time.deltaTime * 1.4f;

            if (f > 1f)
                f = 1f;

            SceneController.Instance.GrayscaleEffect.saturation = 1f - f;

            yield return null;
        }
        while (f < 1f);
    }

    static void ShowShade()
    {
        _fade = new GameObject("Fade").AddComponent<RadialGradient>();
        _fade.Layer = Dialog.LAYER;
        _fade.ContentSize = Help.TargetScreenSize;
        _fade.transform.parent = SceneController.Instance.DialogsPool.Root;
        // Offset by half its size so the gradient is centered on the camera, at z 10 behind the
        // dialogs.
        _fade.transform.localPosition = new Vector3(-_fade.ContentSize.x * 0.5f, -_fade.ContentSize.y * 0.5f, 10);
        _fade.Proportional = false;
        _fade.Color1 = new Color32(6, 0, 39, 255);
        _fade.Color2 = new Color32(6, 0, 39, 0);
        _fade.Opacity = 0;
        _fade.UvShift = 0.15f;
        _fade.UvSpread = 0.2f;
        _fade.UpdateView(false);

        // After 0.2 s, eases over 0.3 s to a UV shift of 0.1 and opacity 0.55.
        _fade.RunAction(new ActionSequence(
            new ActionDelay(0.2f),
            new ActionEaseSinOut(new ActionUnion(
                new RadialGradient.ActionUvShiftTo(0.1f, 0.3f),
                new ActionOpacityTo(OPACITY, 0.3f))
            )));
    }

    public static void Hide()
    {
        // Does nothing while dialogs still wait in either pool.
        if (SceneController.Instance.DialogsPool.Count != 0)
            return;

        SoundManager.Instance.Lowpass(false);

        if (!Player.RealPlayer.SimpleGraphic)
        {
            if (Transition != null)
            {
                SceneController.Instance.StopCoroutine(Transition);
            }

            Transition = SceneController.Instance.StartCoroutine(AnimateOut());
        }

        HideShade();
    }

    private static IEnumerator AnimateOut()
    {
        float f;

        do
        {
            f = 1f - SceneController.Instance.GrayscaleEffect.saturation;
            f -= Time.deltaTime * 1.4f;

            if (f < 0)
                f = 0;

            SceneController.Instance.GrayscaleEffect.saturation = 1f - f;

            yield return null;
        }
        while (f > 0f);

        // Disabled only once saturation is fully back to 1.
        SceneController.Instance.GrayscaleEffect.enabled = false;
    }

    static void HideShade()
    {
        if (_fade == null || SceneController.Instance.DialogsPool.Count != 0)
            return;

        _fade.StopAllActions();

        // Reverses the show animation, then destroys the fade object.
        _fade.RunAction(new ActionSequence(
            new ActionDelay(0.1f),
            new ActionEaseSinIn(new ActionUnion(
                new RadialGradient.ActionUvShiftTo(0.15f, 0.3f),
                new ActionOpacityTo(0f, 0.3f))
            ),
            new ActionDestroy(_fade.gameObject)
        ));

        // Cleared at once, so the next Show builds a new fade while this one is still fading out.
        _fade = null;
    }
}
