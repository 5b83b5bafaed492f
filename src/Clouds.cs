/*
 * Holds two particle systems placed just outside the left and right edges of the target screen,
 * centered at z -15, and lets callers stop or restart them. Destroy only stops emission and sets a
 * flag. Update then removes the object once neither system has any live particles.
 */
using UnityEngine;

[AddComponentMenu("Dictator/Clouds")]
public class Clouds : MonoBehaviour 
{
    #region Public members
    public ParticleSystem Left;
    public ParticleSystem Right;
    #endregion
    private bool _isDestroying;

    void Start()
    {
        transform.position = Help.Translate(Help.ScreenCenter, 0f, 0f, -15f);

        // Each system sits 130 units beyond the half-width, so a width of 1280 puts them at x -770
        // and 770.
        Left.transform.localPosition = new Vector3(Help.TargetScreenSize.x * -0.5f - 130f, 0f, 0f);
        Right.transform.localPosition = new Vector3(Help.TargetScreenSize.x * 0.5f + 130f, 0f, 0f);
    }
    public void StopEffect()
    {
        if (Left.isPlaying)
            Left.Stop();

        if (Right.isPlaying)
            Right.Stop();
    }
    public void StartEffect()
    {
        if (Left.isStopped)
            Left.Play();

        if (Right.isStopped)
            Right.Play();
    }
    void Update()
    {
        if (!_isDestroying)
            return;

        if (Left.particleCount > 0 || Right.particleCount > 0)
            return;

        Destroy(gameObject);
    }
    /// <summary>
    /// This parameterless method only begins the fade-out. The actual Destroy(gameObject) call
    /// happens in Update.
    /// </summary>
    public void Destroy()
    {
        StopEffect();
        _isDestroying = true;
    }

}
