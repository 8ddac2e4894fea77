/*
 * A MonoBehaviour holding a resolution dropdown and a fullscreen toggle; every method body is
 * empty, so it changes no state.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ResolutionSettings : MonoBehaviour {

    List<string> resolutionText;

    public Dropdown Dropdown_Resolutions;
    public Toggle Toggle_Fullscreen;

    bool isFullscreen;

    void Start() {
    }

    void Set_Resolution() {

    }

    void Set_Fullscreen() {

    }

    void Launch_Game() {

    }
}
