/*
 * Maps input to switches under the destination object. Three configured ids pick the switches:
 * left click presses id 1, joystick scroll down or keyboard AltClick presses id 2, and joystick
 * scroll up or keyboard Sort presses id 3. Each frame every collected switch is checked, so
 * several switches sharing an id all fire. An id placed in two slots responds to both inputs.
 */
using System;
using UnityEngine;
using LanleTix;

public class WorkStandServiceStrategy : BaseContextStrategy {

    public float Context_Id_1 { get; set; }
    public float Context_Id_2 { get; set; }
    public float Context_Id_3 { get; set; }

    Switch[] _switches;
    int _id_1, _id_2, _id_3;

    public WorkStandServiceStrategy() { }

    public override BaseContextStrategy ExecuteContext(ContextObjectData srcData, ContextObjectData destData, ContextStrategies strategy, System.Action callback) {
        base.ExecuteContext(srcData, destData, strategy, callback);

        this.Context_Id_1 = base.GetPropertyValue(strategy, "Context_Id_1");
        this.Context_Id_2 = base.GetPropertyValue(strategy, "Context_Id_2");
        this.Context_Id_3 = base.GetPropertyValue(strategy, "Context_Id_3");

        // Convert.ToInt32 rounds to the nearest integer with ties to even, so 2.5 gives 2 and 3.5
        // gives 4.
        this._id_1 = Convert.ToInt32(this.Context_Id_1);
        this._id_2 = Convert.ToInt32(this.Context_Id_2);
        this._id_3 = Convert.ToInt32(this.Context_Id_3);

        // Gathered once at execute, including the destination's own components and those of its
        // active descendants.
        this._switches = destData.GetComponentsInChildren<Switch>();

        this.Initialize();

        return this;
    }

    protected override void Update() {
        if(!this.CanExecuteContext()) {
            return;
        }

        foreach(var @switch in _switches) {
            if(@switch.id == _id_1 && JoyfulInput.GetButtonDown("LeftClick", InputLibraryType.BOTH)) {
                @switch.OnLeftClick();
            }
            if(@switch.id == _id_2) {
                if(JoyfulInput.GetButtonDown("ScrollDown", InputLibraryType.JOYSTICK) || JoyfulInput.GetButtonDown("AltClick", InputLibraryType.KEYBOARD)) {
                    @switch.OnLeftClick();
                }
            }
            if(@switch.id == _id_3) {
                if(JoyfulInput.GetButtonDown("ScrollUp", InputLibraryType.JOYSTICK)  || JoyfulInput.GetButtonDown("Sort", InputLibraryType.KEYBOARD)) {
                    @switch.OnLeftClick();
                }
            }
        }
    }
}
