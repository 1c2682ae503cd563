/*
 * Holds five UnityEvents, each with a public method that invokes it, so any object holding this
 * component can raise or subscribe to orientation, rule and debug notifications.
 */
using UnityEngine;
using UnityEngine.Events;

public class EventManager : MonoBehaviour
{
    public UnityEvent orientationChanged = new UnityEvent();
    public UnityEvent rulesChanged = new UnityEvent();
    public UnityEvent rulesDeactivated = new UnityEvent();
    public UnityEvent debugEvent = new UnityEvent();
    public UnityEvent rulesClosedAndChanged = new UnityEvent();

    public void OrientationChanged()
    {
        orientationChanged.Invoke();
    }
    public void OnRulesChanged()
    {
        rulesChanged.Invoke();
    }
    public void OnRulesDeactivated()
    {
        rulesDeactivated.Invoke();
    }
    public void OnDebugEvent()
    {
        debugEvent.Invoke();
    }
    /// <summary>
    /// The lobby listens to this event and reloads its table list.
    /// </summary>
    public void RulesClosedAndChanged()
    {
        rulesClosedAndChanged.Invoke();
    }
}
