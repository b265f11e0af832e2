/*
 * Editor helper whose context-menu action walks the To list. For each target it finds the
 * MeshFilter and MeshRenderer under the matching source and under the target itself. Mode picks
 * the source: either the first entry for every target, or the entry at the same index.
 */
using System.Collections.Generic;
using UnityEngine;

public class MeshCopier : MonoBehaviour {
    public List<GameObject> From = new List<GameObject>();
    public List<GameObject> To = new List<GameObject>();

    public Options Mode;

    private MeshFilter[] mf;
    private MeshRenderer[] mr;


    [ContextMenu("Make copy")]
    private void MakeCopy() {
        mf = new MeshFilter[From.Count];
        mr = new MeshRenderer[From.Count];

        var indexFrom = 0;

        for (var i = 0; i < To.Count; i++) {
            switch (Mode) {
                case Options.FromFirstToAll:
                    indexFrom = 0;
                    break;
                case Options.FromEachToEach:
                    indexFrom = i;
                    break;
            }

            mf[indexFrom] = From[indexFrom].GetComponentInChildren<MeshFilter>();
            mr[indexFrom] = From[indexFrom].GetComponentInChildren<MeshRenderer>();

            var targetMeshFilter = To[i].GetComponentInChildren<MeshFilter>();
            var targetMeshRenderer = To[i].GetComponentInChildren<MeshRenderer>();
        }
    }

    /// <summary>
    /// FromFirstToAll pairs every target with From[0]; FromEachToEach pairs To[i] with From[i].
    /// </summary>
    public enum Options {
        FromFirstToAll,
        FromEachToEach
    }
}
