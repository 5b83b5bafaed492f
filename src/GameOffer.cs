/*
 * Base for store offers: each offer owns a countdown and raises BeforeAccepting, OfferResult and
 * Timer events. Touch input is disabled from the start of an accept until its result. Subclasses
 * implement Accept, call OnBeforeAccepting when an accept starts and OnOfferResult when it ends.
 * They can override LockInterface, UnlockInterface and UpdateView to show state. Update counts
 * OfferTime down, reports each whole-second change through Timer and reports Timeout at zero.
 */
using System;
using UnityEngine;
using Alpha;
using uxLib.InAppPurchases;

/// <summary>
/// Игровое предложение для диалога магазина
/// </summary>
public abstract class GameOffer : KGUI
{
    public event EventHandler BeforeAccepting;
    public event GameOfferResultDelegate OfferResult;
    public event GameOfferTimerDelegate Timer;

    public static string OfferAtlas = "Atlases/Gameplay/Gameplay";

    /// <summary>
    /// Constant false here; InAppOffer checks it to skip the store and treat products as free.
    /// </summary>
    public static bool IsAllForFree
    {
        get { return false; }
    }

    /// <summary>
    /// Размер стандартного предложения баннера.
    /// </summary>
    /// <value>Vector2</value>
    protected static Vector2 OfferDefaultSize
    {
        get { return new Vector2(Help.TargetScreenSize.x - 23, 145); }
    }

    private float _offerTime;
    private int _offerITime;

    protected bool _offerTimerPaused;

    protected static string _timeLeftFormat;
    public static string TimeLeftFormat
    {
        get { return _timeLeftFormat; }
    }

    public string KeyName;

    public float OfferTime
    {
        get { return _offerTime; }
        set
        {
            _offerTime = value;
            if (_offerTime < 0)
                _offerTime = 0;

            // Starts one above the truncated time so Update's first pass sees a change: setting
            // 90.4 gives 91, the next frame truncates to 90 and Timer fires with 90.
            _offerITime = 1 + (int)_offerTime;
            UpdateView();
        }
    }
    
    protected GameOffer()
    {
    }

    protected virtual void Awake()
    {
        if (_timeLeftFormat == null)
        {
            // Built once and shared by all offers; three placeholders, the last two padded to two
            // digits.
            _timeLeftFormat = LangLibrary.GetText("Market.TimeLeft") + ": {0}:{1:00}:{2:00}";
        }
    }

    protected virtual void Update()
    {
        if (!_offerTimerPaused && _offerTime > 0)
        {
            _offerTime -= Time.deltaTime;
            if (_offerTime <= 0)
            {
                _offerTime = 0;
                OnOfferResult(GameOfferResultCode.Timeout);
            }
            else if (_offerITime != (int)_offerTime)
            {
                _offerITime = (int)_offerTime;

                OnOfferTimer(_offerITime);
            }
        }
    }

    public abstract void Accept();

    protected virtual void OnBeforeAccepting()
    {
        SceneController.Instance.TouchEnabled = false;

        LockInterface();
        // Keeps the countdown from expiring while an accept is pending; OnOfferResult resumes it.
        _offerTimerPaused = true;

        if (BeforeAccepting != null)
            BeforeAccepting(this, null);
    }

    protected virtual void OnOfferResult(GameOfferResultCode result)
    {
        SceneController.Instance.TouchEnabled = true;

        _offerTimerPaused = false;
        if (result == GameOfferResultCode.Accepted)
        {
            _offerITime = 0;
            _offerTime = 0;
        }

        // After Timeout the interface stays locked.
        if (result != GameOfferResultCode.Timeout)
            UnlockInterface();

        if (OfferResult != null)
            OfferResult(this, result);
    }

    protected virtual void OnOfferTimer(float seconds)
    {
        if (Timer != null)
            Timer(this, seconds);
    }

    protected virtual void LockInterface()
    {
    }

    protected virtual void UnlockInterface()
    {
    }
    protected virtual void UpdateView()
    {
    }
}
