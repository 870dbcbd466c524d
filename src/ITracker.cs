/*
 * Contract for an analytics tracker that initializes, sends named events and handles app start and
 * pause.
 */
using UnityEngine;

public interface ITracker
{
    void Init();
	void CallEvent (string _eventName);
    void OnAppStart();
    void OnAppPause();
}
