/*
 * A MonoBehaviour for a radio stream cell whose Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.UI;


public class GUiRadioInternetStreamCell : MonoBehaviour {
    

    void Start() {

    }

    void Update() {

    }
}
