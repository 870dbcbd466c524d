/*
 * Pooling contracts: a hook for each recycled object and a call that recycles everything.
 */
using UnityEngine;

public interface IRecycable
{
    void OnRecycle();
}

public interface IRecycleAll
{
    void RecycleAll();
}
