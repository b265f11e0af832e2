using System.Collections.Generic;
using UnityEngine;


public class AchievementsGrid : MonoBehaviour
{
    public GameObject alphaPoint;
    public GameObject betaPoint;

    /// <summary>
    /// Init splits these cells by IsBusy into busyCells or freeCells, so cells added here after
    /// Init are not sorted until it runs again.
    /// </summary>
    public MagneticCell[] grid;
    private List<MagneticCell> freeCells;
    private List<MagneticCell> busyCells;
    private List<FridgeMagnet> spawnedMagnets;

    public Texture[] magnetsTexture;
    public GameObject magnetPrefab;
    public Vector3 zeroRotation;
    public float plusMinusRotation;

    void Start()
    {

    }

    public void Init()
    {
        // Both lists are built fresh on each call, so a cell's state from an earlier call does not
        // linger; they stay null until Init runs.
        freeCells = new List<MagneticCell>();
        busyCells = new List<MagneticCell>();

        foreach (MagneticCell magnet in grid)
        {
            if (magnet.IsBusy())
            {
                busyCells.Add(magnet);
            }
            else
            {
                freeCells.Add(magnet);
            }
        }
    }

    private void FirstSpawn()
    {
        Init();
    }


    private List<int> IsAchieved(out int total)
    {
        // An out parameter has to be assigned before the method returns.
        total = 0;
        List<int> achieved = new List<int>();

        return achieved;
    }
}
