/*
 * A Unity component whose constructor, Start and Update have empty bodies.
 */
using UnityEngine;

public class PayInstallment : MonoBehaviour
{
    public PayInstallment()
    {
        
    }

    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
