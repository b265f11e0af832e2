/*
 * Scene-wide environment UI that spawns on-screen markers. Timer markers are created from a
 * template, parented under this object and tracked by the timer's GameObject. Order markers are
 * stacked under orderStack with the newest first. The on-screen timer panel is passed through to
 * TimerUI.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EnviroGUI : MonoBehaviour
{
    public static EnviroGUI Me { get; private set; }

    [SerializeField] private EGUIWorkerMarker workerMarkerTemplate;

    [SerializeField] private EGUITimerMarker timerMarkerTemplate;

    [SerializeField] private EGUIOrderMarker orderMarkerTemplate;

    [SerializeField] private GraphicRaycaster gRaycaster;
    public GraphicRaycaster Raycaster => gRaycaster;

    [SerializeField] private Transform orderStack;

    public GUIFader screenshotMode;
    public GUITimer TimerUI;

    private List<EGUIOrderMarker> spawnedOrderMarkers = new List<EGUIOrderMarker>();

    private Dictionary<GameObject, EGUIMarker> markersByGameObjects = new Dictionary<GameObject, EGUIMarker>();

    private void Awake()
    {
        // Me is null until this Awake runs, and a later instance's Awake replaces it.
        Me = this;
    }

    public void ShowTimer(KitchenTimer t)
    {
        // Keying by GameObject keeps one marker per timer, so a repeated ShowTimer call for the
        // same timer is ignored.
        if(!markersByGameObjects.ContainsKey(t.gameObject))
	    {
		    var spawnedTimer = Object.Instantiate(timerMarkerTemplate).GetComponent<EGUITimerMarker>();
		    spawnedTimer.transform.SetParent(transform, false);

		    spawnedTimer.ShowOver(t);

		    markersByGameObjects.Add(t.gameObject, spawnedTimer);
        }
    }
    
    public void HideTimer(KitchenTimer t)
    {
        if(markersByGameObjects.TryGetValue(t.gameObject, out EGUIMarker m))
        {
            m.Remove();

            // The entry is removed so that a later ShowTimer for the same timer spawns a fresh
            // marker.
            markersByGameObjects.Remove(t.gameObject);
        }
    }

    public int WaitingOrders => spawnedOrderMarkers.Count;

    public void ShowOrder()
    {
	    var spawnedMarker = Instantiate(orderMarkerTemplate).GetComponent<EGUIOrderMarker>();
	    spawnedMarker.transform.SetParent(orderStack, false);

	    spawnedMarker.Show();

        // Putting the marker first among its siblings makes the newest order appear at the top of
        // the stack.
        spawnedMarker.transform.SetAsFirstSibling();

        spawnedOrderMarkers.Add(spawnedMarker);
    }

    public void RemoveOrder(EGUIOrderMarker em)
    {
        // This only stops counting the marker in WaitingOrders; the marker object itself is not
        // destroyed here.
        spawnedOrderMarkers.Remove(em);
    }

    public void ShowTimerUI(KitchenTimer timer)
    {
        TimerUI.ShowForTimer(timer);
    }

    public void HideTimerUI()
    {
        TimerUI.Hide();
    }
}
