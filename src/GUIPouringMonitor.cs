/*
 * Tracks pouring in two ways. ReportDelta keeps one GUIPouringMonitorInstance per source
 * GameObject in instances. It spawns an instance from panel the first time a source reports and
 * then passes each amount on to it. The instance removes its own entry when it destroys itself.
 * ReportPouring finds or creates a GUIPouringWindow for a container, shows it and makes it
 * ActiveWindow before passing it the product report.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// This class returns pouring info to player through GUI
/// </summary>
public class GUIPouringMonitor : MonoBehaviour {
    #region Data

    /// <summary>
    /// Prefab must have GUIPouringMonitorInstance 
    /// with filled panel of this type as "parent" variable.
    /// Also target movable GameObject must be in scene!
    /// </summary>
    public GUIPouringMonitorInstance panel;

    /// <summary>
    /// Dictionary with trackables and their monitor instances
    /// </summary>
    public Dictionary<GameObject, GUIPouringMonitorInstance> instances = new Dictionary<GameObject, GUIPouringMonitorInstance>();

    float count = 0;
    float lastReportTime = 0;

    GameObject trackedMovableGameObject;

    float maxTimeBetweenReports = 1.2f;
    
    [SerializeField]
    private GUIPouringWindow windowPrefab;
    [SerializeField]
    private Transform windowsParent;

    private List<GUIPouringWindow> lstWindows = new List<GUIPouringWindow>();

    #endregion

    #region New Pouring Monitor
    /// <summary>
    /// Negative amounts and a null source are ignored; a zero amount still creates or reactivates
    /// the instance.
    /// </summary>
    public void ReportDelta(float ammount, GameObject source, bool fluid, bool outOfContainer = true, Dictionary<ProductPartStats, float> products = null) {
        if (ammount >= 0 && source != null) {
            GUIPouringMonitorInstance mon = null;
            if (!instances.TryGetValue(source, out mon)) {
                mon = SpawnInstance(source);
                instances[source] = mon;
            }
            mon.AddAmmount(ammount, fluid, outOfContainer, products);
            mon.gameObject.SetActive(true);
        }
    }

    public void ReportDelta(float ammount, IMovable source, bool outOfContainer = true, Dictionary<ProductPartStats, float> products = null) {
        if (source != null) {
            // Amounts from an InfiniteSpiceProduct are reported as not fluid; every other IMovable
            // is treated as fluid.
            ReportDelta(ammount, source.gameObject, !(source is InfiniteSpiceProduct), outOfContainer, products);
        }
    }

    public void ReportDeltaInfinite(float ammount, GameObject tracked, bool outOfContainer = true, Dictionary<ProductPartStats, float> products = null) {
        if (tracked != null) {
            ReportDelta(ammount, tracked, true, outOfContainer, products);
        }
    }

    GUIPouringMonitorInstance SpawnInstance(GameObject tracked) {
        var mon = Instantiate(panel, transform);
        mon.gameObject.SetActive(true);
        mon.trackedMovableGameObject = tracked;
        return mon;
    }
    #endregion

    #region Window Manager

    public GUIPouringWindow ActiveWindow { get; private set; }
    
    public void ReportPouring(ProductPart targetProduct, Container container, int pouredProductId) {
        var window = GetWindowForContainer(container, pouredProductId);
        FocusWindow(window);
        window.ReportProduct(targetProduct, pouredProductId);
    }

    public void ReportPouring(Container targetContainer, int pouredProductId) {
        var window = GetWindowForContainer(targetContainer, pouredProductId);
        FocusWindow(window);
        window.ReportProduct(null, pouredProductId);
    }

    /// <summary>
    /// Reuse order: a visible window already on this container, then any hidden window, then a new
    /// one. Show is called on whichever is picked.
    /// </summary>
    private GUIPouringWindow GetWindowForContainer(Container targetContainer, int pouredProductId) {
        GUIPouringWindow window = null;

        window = lstWindows.FirstOrDefault(x => x.Visible && x.TargetContainer == targetContainer);
        if(window == null) {
            window = lstWindows.FirstOrDefault(x => x.Visible == false);

            if(window == null) {
                window = SetupNewWindow();
            }
        }
        window.Show(targetContainer, pouredProductId);
        return window;
    }

    private GUIPouringWindow SetupNewWindow() {
        // Every existing window is made inactive before the new one is added, so the new window is
        // the only one that is not.
        foreach(var w in lstWindows) {
            w.SetInactive();
        }

        var window = Instantiate(windowPrefab, windowsParent);
        lstWindows.Add(window);
        return window;
    }

    private void FocusWindow(GUIPouringWindow targetWindow) {
        if(ActiveWindow == null || ActiveWindow != targetWindow) {
            ActiveWindow = targetWindow;
        }
        // SetActive is called even when the window was already active.
        ActiveWindow.SetActive();
    }

    #endregion
}
