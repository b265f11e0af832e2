using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LanleTix;

[Serializable]
public class DishSet {
	[SerializeField]
	public GameObject[] dish;
}
/// <summary>
/// DishesSetMenager allows for switching different fluids in the plate with button
/// </summary>
public class DishesSetMenager : Singleton<DishesSetMenager>
{

    public SpawnPoint plateSpawnPoint;// this is the spawn point of plate
    /// <summary>
    /// Index of the active dish set, ranging from 0 to lastSet and wrapping at both ends.
    /// </summary>
    public int SelectedSet = 0; // it is the number of actual fluid in plate

    public Container ActualPlate;// container with plate
    public Recipe actualRecipe;

    public List<GameObject> partsInContainer;

    public bool created;

    /// <summary>
    /// Blocks new switches until the running Switch coroutine finishes.
    /// </summary>
    private bool untilSwitch = false;// it is used to not execute switch method in both directions in one moment

    private int lastSet = 1; // it is the last number of fluid

    public int lastIDPlate = 100;
    public int stepInInt = 100;

    private float YpivotUnderPlatesChange = 0.1f;

	/// <summary>
	/// Sets the plate.
	/// </summary>
    public void SetPlate() {
        // Container ID is the base plate ID plus stepInInt times the set, e.g. 100 + 100*1 = 200.
        Container cont = StandsManager.Me.CreateContainer(
            IDfromActualSet(lastIDPlate), 
            plateSpawnPoint);
        if (cont == null) { return; }

		if(cont.GetComponent<Container>()== null) {

			Debug.LogError("Created plate isn't a container");
            Destroy(cont.gameObject);
			return;
        }

		if (ActualPlate!= null) {

            if (ActualPlate.IsAnyFluid) {

                // Fluid stats move to the new plate so switching sets keeps what was poured.
                foreach (var item in ActualPlate.virtualProductPartStats)
                {
                    cont.virtualProductPartStats.Add(item);
                }
                
            }


            Destroy(ActualPlate.gameObject);
        }

        ActualPlate = cont;
        if (actualRecipe != null)
        {
            actualRecipe.finalContainer = cont;
        }
        created = true;

    }

	public int IDfromActualSet(int id)
	{
		// Stores the base ID so later switches rebuild from the same plate.
		lastIDPlate = id;
		return id + (stepInInt*SelectedSet);

	}

	/// <summary>
	/// Refreshs the plate.
	/// </summary>
	public void RefreshPlate() {
        Destroy(ActualPlate.gameObject);
    }

	/// <summary>
	/// Sets the next set.
	/// </summary>
	public void SetNextSet() {
        if (untilSwitch) {
            return;
        }
        if (SelectedSet == lastSet) {
            SelectedSet = 0;
        } else {
            SelectedSet++;
        }
       // Wraps 0,1,0 when lastSet is 1.
       StartCoroutine(Switch(SelectedSet));

    }

	/// <summary>
	/// Sets the previous set.
	/// </summary>
	public void SetPrevSet() {
        if (untilSwitch) {
            return;
        }
        if (SelectedSet == 0) {
            SelectedSet = lastSet;

        } else {
            SelectedSet--;
        }
        StartCoroutine(Switch(SelectedSet));
    }

	/// <summary>
	/// Creates plate and puts parts on the plate's position
	/// </summary>
	/// <returns>The parts.</returns>
	IEnumerator FlyingParts() {

		// Old plate is replaced, then parts are lifted by the pivot offset so they rest on the new
		// plate.
		SetPlate ();

		foreach (var parts in partsInContainer) {
			parts.transform.position = parts.transform.position + new Vector3 (0, YpivotUnderPlatesChange, 0);
		}

		yield return new WaitForSeconds (0.25f);
	}
	/// <summary>
	/// Switch the specified fluid of IDnew.
	/// </summary>
	/// <param name="IDnew">ID new.</param>
	IEnumerator Switch(int IDnew) {

		if (ActualPlate == null) {
			yield break;
		}

		untilSwitch = true;

		partsInContainer = new List<GameObject>();
		partsInContainer.Clear ();

		// If the plate has no part list, untilSwitch stays true and every later switch is blocked.
		if (ActualPlate.parts != null) {
			if (ActualPlate.parts.Count > 0) {
				foreach (var item in ActualPlate.parts) {
					partsInContainer.Add (item.gameObject);
				}
			}
		
			if (ActualPlate != null) {
				yield return FlyingParts (); //creates new plate
			}
			untilSwitch = false;
		}
     }


}

/// <summary>
/// Shows the contents of the stand while the door is hovered and the ThermalVision perk is
/// unlocked.
/// </summary>
public class DoorThermalVision : MonoBehaviour {

	Door door;
    public StandContainer StandContainer;
    bool hideWindow = false;
	// Use this for initialization
	void OnEnable () {
		door = GetComponent<Door> ();
    }

	// Update is called once per frame
	void Update () {

		if(door.IsHovered && SkillSystem.GetPerk<ThermalVision>().IsUnlock) {
                GUIKitchen.Me.hoverWindow.Show(StandContainer);
                hideWindow = true;
			        // The achievement call runs every frame while hovered.
			        TelteVel.GamingPlatformManager.Achievements.UnlockAchievement("USE_THERMAL_VISION");

		} else {
                    // Hide only once after showing, so other hover windows are left alone.
                    if (hideWindow)
                    {
                        GUIKitchen.Me.hoverWindow.Hide(door);
                        hideWindow = false;
                    }
				}
    }

}
