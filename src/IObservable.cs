/*
 * Contract for a value of type T whose handlers receive two T values.
 */
using System;
using UnityEngine;

public interface IObservable<T>
{
    T value { get; set; }
    void On(Action<T, T> handler);
    void Off(Action<T, T> handler);
    void Listen(bool isOn, Action<T, T> handler);
}
