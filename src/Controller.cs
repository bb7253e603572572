/*
 * Shared base for player and enemy characters. Awake caches the sibling components. Assigning
 * Character applies a CharacterData record: it sets max health, picks the animator controller
 * whose key matches, and builds a collider outline from the matching sprite. Start and Flip face
 * the object left or right by a 180-degree turn about Y. UpdateScore raises OnPowerUpPickedEvent
 * when the score rises.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public abstract class Controller : ObjectId
{

    public float maxSpeed = 100f;
    public List<KeyController> KeyAnimatorControllers = new List<KeyController>();
    public float ReloadTime;
    public float Angle;
    public int score;
    public GameObject Bullet;
    public Text NameText;
    public UnityEvent OnPowerUpPickedEvent;

    protected float power;
    protected float cooldown;

    private CharacterData character;

    [System.Serializable]
    public class KeyController
    {
        public string Key;
        public RuntimeAnimatorController AnimatorController;
        public Sprite Sprite;
    }

    public bool FacingRight { get; set; }
    public int Hp { get; set; }

    protected SpriteRenderer spriteRenderer { get; private set; }
    protected Animator animator { get; private set; }
    protected Rigidbody2D body { get; private set; }
    protected PolygonCollider2D PolygonCollider { get; private set; }
    protected ConstantForce2D constantForce2D { get; private set; }
    protected CharacterHealth Health { get; private set; }
    public CharacterData Character
    {
        get
        {
            return character;
        }
        // Character must be set after Awake, because the setter writes through Health, animator
        // and PolygonCollider; Find returns null for a key with no KeyController entry.
        set
        {
            Health.MaxHealth = value.Hp;
            var keyController = KeyAnimatorControllers.Find(controller => controller.Key == value.Key);
            animator.runtimeAnimatorController = keyController.AnimatorController;
            // Sorting the sprite mesh vertices by angle turns them into an outline path; Atan2(x,
            // y) measures from +y, so (-1,0), (0,1), (1,0) come out at -90, 0 and 90 degrees, in
            // that order.
            PolygonCollider.points = keyController.Sprite.vertices.OrderBy(p => Mathf.Atan2(p.x, p.y)).ToArray();
            character = value;
        }
    }

    public float Power
    {
        get
        {
            return power;
        }
        set
        {
            power = value;
        }
    }

    void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        animator = GetComponent<Animator>();
        body = GetComponent<Rigidbody2D>();
        PolygonCollider = GetComponent<PolygonCollider2D>();
        constantForce2D = GetComponent<ConstantForce2D>();
        Health = GetComponent<CharacterHealth>();
    }

    void Start()
    {
        // A 180-degree turn about Y mirrors the sprite together with its children.
        if (FacingRight)
        {
            transform.localRotation = Quaternion.Euler(0, 0, 0);
        }
        else
        {
            transform.localRotation = Quaternion.Euler(0, 180, 0);
        }
    }

    public virtual void Stop()
    {
        animator.SetFloat("Speed", 0);
        constantForce2D.force = Vector2.zero;
    }

    public void UpdateScore(int value)
    {
        // Any increase counts as a pickup; an equal or lower value just overwrites score without
        // raising the event.
        if (value > score)
        {
            OnPowerUpPickedEvent.Invoke();
        }
        score = value;
    }

    protected void Flip()
    {
        FacingRight = !FacingRight;

        if (FacingRight)
        {
            transform.localRotation = Quaternion.Euler(0, 0, 0);
        }
        else
        {
            transform.localRotation = Quaternion.Euler(0, 180, 0);
        }
    }

}
