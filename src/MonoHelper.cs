/*
 * Two components re-raise Unity's OnCollisionEnter and OnTriggerEnter callbacks as C# events, so
 * other objects can react to contacts on this GameObject without a MonoBehaviour of their own.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ColliderEnter : MonoBehaviour
{
    public Collider cld;

    public event System.Action<Collision> onEnter;

    private void OnCollisionEnter( Collision collision )
    {
        onEnter?.Invoke( collision );
    }
}

public class TriggerEnter : MonoBehaviour
{
    public Collider cld;

    public event System.Action<Collider> onEnter;

    void Awake()
    {
        // Uses the GameObject's own Collider when none was assigned.
        if( cld == null )
            cld = GetComponent<Collider>();
    }

    public void Listen( bool isOn, System.Action<Collider> onEnter )
    {
        if( isOn )
            this.onEnter += onEnter;
        else
            this.onEnter -= onEnter;
    }

    private void OnTriggerEnter( Collider collider )
    {
        onEnter?.Invoke( collider );
    }
}
