/*
 * Contract for local save storage with update, reset and clear operations.
 */
using UnityEngine;

public interface ILocalStorage
{
    void Update();
    void Reset();
    void Clear();
}
