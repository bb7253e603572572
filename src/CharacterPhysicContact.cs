/*
 * Reacts to physical contact on a character: collisions push it back and make its sprite flash,
 * and explosion triggers record the hit. A collision is classified by the other object's tag and
 * raises the matching event, then the body is pushed along the constant force's direction
 * reflected off the first contact normal. Enemy hits store the enemy's Id and use its character's
 * Force as push strength, while other hits use 400. Explosion triggers shake the main camera and
 * copy the explosion's Damage value into BulletId before OnHitByMissle fires, so listeners can
 * read it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(CharacterHealth))]
[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(ConstantForce2D))]
[RequireComponent(typeof(SpriteRenderer))]
public class CharacterPhysicContact : MonoBehaviour {
    public UnityEvent OnHitByMissle;
    public UnityEvent OnHitByEnemy;
    public UnityEvent OnHitByObstacle;

    public int BulletId { get; set; }

    public int EnemyUserId { get; set; }

    private Rigidbody2D body;
    private ConstantForce2D constantForce2D;
    private SpriteRenderer spriteRenderer;

    private void Awake()
    {
        body = GetComponent<Rigidbody2D>();
        constantForce2D = GetComponent<ConstantForce2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// Set while a flash coroutine runs so that a second one does not overlap it.
    /// </summary>
    private bool flashing;
    private Color originalColor;

    private void Start()
    {
        flashing = false;
        // Captured once so every flash keeps this RGB and restores this exact colour when it ends.
        originalColor = spriteRenderer.color;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        float magnitude = 400;
        if (collision.gameObject.transform.tag == "Enemy")
        {
            EnemyUserId = collision.transform.GetComponent<Enemy>().Id;
            magnitude = collision.transform.GetComponent<Enemy>().Character.Force;
            OnHitByEnemy.Invoke();
        }
        else
           OnHitByObstacle.Invoke();

        // Only the direction is kept after normalizing: a force of (1,0) against a normal of
        // (-1,0) reflects to (-1,0), which is then scaled by magnitude.
        Vector2 reflected = Vector2.Reflect(constantForce2D.force, collision.contacts[0].normal);

        reflected.Normalize();

        body.AddForce(reflected * magnitude);

        // Alpha swings between 0.6 and 1, reversing every 0.25 s, for 2 s in total.
        StartCoroutine(FlashSprite(0.6f, 1f, 0.25f, 2));

    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Explosion")
        {
            // Shake time accumulates, so each explosion adds 0.5 s to whatever remains.
            Camera.main.GetComponent<CameraFollow>().shakeDuration += 0.5f;
            BulletId = other.gameObject.GetComponent<Damage>().Value;
            OnHitByMissle.Invoke();
        }
    }

    private IEnumerator FlashSprite(float minAlpha, float maxAlpha, float interval, float duration)
    {
        // A collision during a running flash leaves that flash as it is instead of restarting it.
        if (flashing)
            yield break;

  
        flashing = true;

        Color minColor = new Color(originalColor.r, originalColor.g, originalColor.b, minAlpha);
        Color maxColor = new Color(originalColor.r, originalColor.g, originalColor.b, maxAlpha);
        float currentInterval = 0;
        while (duration > 0)
        {
            // tColor climbs from 0 to 1 across each interval; with a 0.25 s interval, 0.125 s in
            // gives alpha 0.8 on the first pass.
            float tColor = currentInterval / interval;

            spriteRenderer.color = Color.Lerp(minColor, maxColor, tColor);

            currentInterval += Time.deltaTime;
            if (currentInterval >= interval)
            {
                // Swapping the endpoints makes the next interval fade back the other way.
                var tempColor = minColor;
                minColor = maxColor;
                maxColor = tempColor;
                // Subtracting the interval keeps the frame's overshoot rather than dropping it.
                currentInterval -= interval;

                
            }

            duration -= Time.deltaTime;
            yield return null;
        }

        spriteRenderer.color = originalColor;

        flashing = false;
    }
}
