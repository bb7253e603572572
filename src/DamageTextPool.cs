using System.Collections;
using UnityEngine;

/// <summary>
/// Shows each change of health as a number that stays for ShowTime seconds at the spot of the hit.
/// </summary>
public class DamageTextPool : ObjectPool<NumberText>
{
    public float ShowTime = 1f;

    public void ShowDamage(float amount, Vector3 position)
    {
        NumberText text = GetObject(false);
        text.transform.position = position;
        text.SetNumber((int)amount);
        StartCoroutine(Hide(text));
    }

    private IEnumerator Hide(NumberText text)
    {
        yield return new WaitForSeconds(ShowTime);
        Recycle(text);
    }
}
