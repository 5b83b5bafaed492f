/*
 * Animates one reusable droplet. While active it drifts down 15 units per second and lives
 * LIFETIME seconds. It then spends DEATHTIME seconds shrinking to half size, fading out and
 * flattening the Quad's _BumpAmt distortion, after which IsDead is set. Setting IsActive to true
 * restores every value, so the same object can be shown again, and Layer keeps the sprite and the
 * Quad on one layer.
 */
using UnityEngine;

public class Droplet : MonoBehaviour
{
    #region Private members
    private const float LIFETIME = 2f;
    private const float DEATHTIME = 0.3f;

    private float _lifeTime;
    private float _deathTimeLeft;
    private bool _isActive;
    #endregion

    #region Public members
    public bool IsActive
    {
        get
        {
            return _isActive;
        }
        set
        {
            // The GameObject is shown or hidden together with the flag. Only activation restores
            // scale 1, full opacity and _BumpAmt 30, so a deactivated droplet keeps whatever state
            // it faded to.
            _isActive = value;
            gameObject.SetActive(_isActive);
            if (_isActive)
            {
                _lifeTime = LIFETIME;
                _deathTimeLeft = 0;
                Sprite.transform.localScale = new Vector3(1f, 1f, 1f);
                Sprite.color = new Color(1f, 1f, 1f, 1f);
                Material.SetInt("_BumpAmt", 30);
                IsDead = false;
            }
        }
    }
    public int Layer
    {
        get
        {
            return gameObject.layer;
        }
        set
        {
            gameObject.layer = value;
            Effect.layer = value;
        }
    }
    public bool IsDead { get; private set; }
    public SpriteRenderer Sprite { get; private set; }
    public Material Material { get; private set; }
    public GameObject Effect { get; private set; }
    #endregion

    #region Lifecycle
    void Awake()
    {
        Sprite = gameObject.GetComponent<SpriteRenderer>();
        // Needs a child named Quad. Reading its renderer's material gives a per-renderer copy, so
        // _BumpAmt changes touch only this droplet.
        Effect = transform.FindChild("Quad").gameObject;
        Material = Effect.GetComponent<MeshRenderer>().material;
        Effect.GetComponent<MeshRenderer>().sortingOrder = 4;

        // The droplet starts hidden and idle until an owner activates it.
        IsActive = false;
    }
    void Update()
    {
        if (!IsActive)
            return;

        transform.Translate(0f, -15f * Time.deltaTime, 0f);
        if (_deathTimeLeft > 0)
        {
            _deathTimeLeft -= Time.deltaTime;
            if (_deathTimeLeft < 0)
            {
                // Clamping to zero makes this frame's lerps land exactly on scale 0.5, alpha 0 and
                // bump 0. Later frames then take the else branch.
                _deathTimeLeft = 0f;
                IsDead = true;
            }

            // All three lerps use t = 1 - left/DEATHTIME. With 0.15 s left, t is 0.5, which gives
            // scale 0.75, alpha 0.5 and bump 15.
            float scale = Mathf.Lerp(1f, 0.5f, 1f - _deathTimeLeft / DEATHTIME);
            
            Sprite.transform.localScale = new Vector3(scale, scale, scale);
            Sprite.color = new Color(1f, 1f, 1f, Mathf.Lerp(1f, 0f, 1f - _deathTimeLeft / DEATHTIME));
            Material.SetInt("_BumpAmt", (int)Mathf.Lerp(30f, 0, 1f - _deathTimeLeft / DEATHTIME));
        }
        else
        {
            _lifeTime -= Time.deltaTime;
            if (_lifeTime < 0)
            {
                // When life runs out, _lifeTime is refilled and the death fade starts.
                _lifeTime = LIFETIME;
                _deathTimeLeft = DEATHTIME;
            }
        }
    }
    #endregion
}
