/*
 * Fades a sprite out while moving it upward each frame, then destroys its object once alpha runs
 * out.
 */
using UnityEngine;

public class FadeSprite : MonoBehaviour
{
    private SpriteRenderer _renderer;
    [SerializeField]
    private float _alpha = 2;
    [SerializeField]
    private float _fadeSpeed = 10;
    [SerializeField]
    private float _travelSpeed = 20;

    protected virtual void Awake()
    {
        _renderer = GetComponent<SpriteRenderer>();
    }

    protected virtual void Update()
    {
        _alpha -= Time.deltaTime * _fadeSpeed;
        transform.position += new Vector3(0, _travelSpeed*Time.deltaTime, 0);
        if (_alpha <= 0) {
            Destroy(gameObject);
            return;
        }

        // Alpha starts at 2, so with fade speed 10 the sprite stays opaque for 0.1 s before
        // clamped values fade it.
        var a = Mathf.Clamp01(_alpha);
        var c = _renderer.color;
        c.a = a;
        _renderer.color = c;
    }
}
