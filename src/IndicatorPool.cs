/*
 * Keeps one pooled indicator per detected user, keyed by user Id. Spawning skips users who already
 * have an active indicator, so repeated lists neither duplicate indicators nor refire the
 * detection event. A new indicator takes the user's Id, points its UserVarsUpdateListener at that
 * user, and aims at the user's AOI entry point. Show and hide change only visibility, while
 * DisableIndicators recycles indicators into the pool.
 */
using UnityEngine;
using UnityEngine.Events;
using Sfs2X.Entities;
using System.Collections.Generic;

public class IndicatorPool : ObjectPool<Indicator>
{
    public UnityEvent OnEnemyDetected;

    public void SpawnIndicators(List<User> users)
    {
        foreach (User user in users)
        {
            Indicator indicator = GetActiveObject(user.Id);
            if (indicator == null)
            {
                indicator = GetObject(false);
                indicator.Id = user.Id;
                indicator.GetComponent<UserVarsUpdateListener>().UserId = user.Id;

                indicator.Position = new Vector2(user.AOIEntryPoint.FloatX, user.AOIEntryPoint.FloatY);

                // The event fires once for each new indicator, so a list with three unseen users
                // raises it three times.
                OnEnemyDetected.Invoke();
            }
        }
    }

    public void ShowIndicator(int id)
    {
        Indicator indicator = GetActiveObject(id);
        if (indicator != null)
        {
            indicator.Show();
        }
    }

    public void DisableIndicators(List<User> users)
    {
        foreach (User user in users)
        {
            Indicator indicator = GetActiveObject(user.Id);
            if (indicator != null)
            {
                if (indicator.gameObject.activeSelf)
                    Recycle(indicator);
            }
        }
    }

    public void HideIndicator(int id)
    {
        Indicator indicator = GetActiveObject(id);
        if (indicator != null)
        {
            indicator.Hide();
        }
    }
}
