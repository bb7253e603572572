/*
 * Tracks a character's maximum and current health and broadcasts every change through UnityEvents.
 * Setting current health shows the signed difference through the damage text pool, drives the
 * Animator's "Health" float with the current-to-maximum ratio, and fires the zero-health event
 * once per fall to zero. The integer property truncates on read and routes writes through the same
 * setter, so both paths have the same side effects.
 */
using CrazySub.Events;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(Animator))]
public class CharacterHealth : MonoBehaviour {
    public FloatUnityEvent OnMaxHealthChange;
    public FloatUnityEvent OnCurHealthChange;

    public UnityEvent OnZeroHealth;

    private float maxHealth;
    private float curHealth;

    public DamageTextPool DamageTextPool { get; set; }

    public float MaxHealth
    {
        get
        {
            return maxHealth;
        }
        set
        {
            maxHealth = value;
            OnMaxHealthChange.Invoke(value);
        }
    }

    public float CurHealth
    {
        get
        {
            return curHealth;
        }
        set
        {
            // No popup is shown while health is still 0, so the first assignment from 0 shows
            // nothing; after that, going from 100 to 70 shows -30.
            if (curHealth!=0 && curHealth != value)
                this.DamageTextPool.ShowDamage(value - curHealth, transform.position);
            curHealth = value;
            // The ratio drives the animator: 50 of 100 sets "Health" to 0.5.
            animator.SetFloat("Health", curHealth / maxHealth);
            OnCurHealthChange.Invoke(curHealth);

            // The zero-health event fires once for each fall to zero; health rising again re-arms
            // it.
            if (curHealth == 0 && zeroHealthFired == false)
            {
                zeroHealthFired = true;
                OnZeroHealth.Invoke();
            }
            else if (curHealth != 0)
            {
                zeroHealthFired = false;
            }
            
        }
    }

    public int CurHealthInInteger
    {
        get
        {
            // The cast truncates toward zero, so 12.9 reads as 12.
            return (int)curHealth;
        }
        set
        {
            CurHealth = value;
        }
    }

    Animator animator;
    private bool zeroHealthFired;

    private void Awake()
    {
        zeroHealthFired = false;
        // The CurHealth setter uses this cached Animator, so health must not be set before Awake
        // has run.
        animator = GetComponent<Animator>();
    }
}
