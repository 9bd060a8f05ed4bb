using System;
using UnityEngine;

/// <summary>
/// Hit points of a ship, with the actions raised on hit, death, heal and set.
/// </summary>
public class Health : MonoBehaviour
{
    public int HP { get; private set; }
    public int HP_MAX { get; private set; }

    public float HpRatio
    {
        get { return HP_MAX > 0 ? (float)HP / HP_MAX : 0f; }
    }

    private Action hitAction;
    private Action dieAction;
    private Action healAction;
    private Action hpSetAction;

    public void AddHitAction(Action action)
    {
        hitAction += action;
    }

    public void AddDieAction(Action action)
    {
        dieAction += action;
    }

    public void AddHealAction(Action action)
    {
        healAction += action;
    }

    public void AddHpSetAction(Action action)
    {
        hpSetAction += action;
    }

    /// <summary>
    /// A rise in HP also counts as a heal.
    /// </summary>
    public void SetHealthPoint(int hp, int hpMax)
    {
        int prevHp = HP;
        HP_MAX = hpMax;
        HP = Mathf.Clamp(hp, 0, hpMax);
        if (HP > prevHp && healAction != null)
        {
            healAction();
        }
        if (hpSetAction != null)
        {
            hpSetAction();
        }
    }

    /// <summary>
    /// Cannon hits. A dead ship takes no more hits; the hit that empties it raises the death.
    /// </summary>
    public void Hit(int damage)
    {
        if (HP <= 0)
        {
            return;
        }
        HP = Mathf.Max(0, HP - damage);
        if (hitAction != null)
        {
            hitAction();
        }
        if (HP == 0 && dieAction != null)
        {
            dieAction();
        }
    }
}
